// Namespaces that FxResponse.12 and FxResponse.14 import and use nothing from.
namespace MtFinanceModels
{
}

namespace OXGatewayEncryption
{
}

namespace SimpleDataModels.Messages
{
}
