// Namespaces that FxResponse.MtReplies and FxResponse.PendingDeals import and use nothing from.
namespace MtFinanceModels
{
}

namespace OXGatewayEncryption
{
}

namespace SimpleDataModels.Messages
{
}
