/*
 * Holds no members; it only implements the empty IMarketService interface.
 */
namespace Pelvevan.Services.EditorServices;

public class MarketService : IMarketService
{
}
