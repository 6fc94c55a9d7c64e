// Namespaces that the FxBroker files import but take no type from. They hold nothing; declaring
// them keeps those using directives valid.
namespace GALNOTIA.FxBroker.AutoMapper { }
namespace GALNOTIA.FxBroker.Extensions.Interface { }
namespace GALNOTIA.FxBroker.Security { }
namespace GALNOTIA.Common.Models { }
namespace GALNOTIA.Common.Settings { }
namespace GALNOTIA.Common.Data { }
namespace GALNOTIA.Common.Algo.Classes { }
namespace GALNOTIA.Common.Common.MessageAdapter { }
namespace GALNOTIA.Common.Extensions { }
namespace FxClient.Classes.Common.Models { }
namespace FxServerClient.Enums { }
namespace zaldeMex.Chart.Common { }
namespace zaldeMex.Common.Classes { }
namespace zaldeMex.Common.Data { }
namespace zaldeMex.Common.Utils { }
