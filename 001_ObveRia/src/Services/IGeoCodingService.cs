/*
 * Turns an address string into a Xamarin.Forms.Maps Position, asynchronously.
 */
using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace ObveRia.Services
{
    public interface IGeoCodingService
    {
        Task<Position> GeoCodeAddress(string addressString);
    }
}
