/*
 * Turns a free-text address into a map position using the Xamarin.Forms.Maps geocoder. It is
 * registered with the DependencyService, so callers resolve it through IGeoCodingService.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

[assembly: Xamarin.Forms.Dependency(typeof(ObveRia.Services.GeoCodingService))]
namespace ObveRia.Services
{
	public class GeoCodingService : IGeoCodingService
	{
		private readonly Xamarin.Forms.Maps.Geocoder _GeoCoder;

		public GeoCodingService()
		{
			_GeoCoder = new Xamarin.Forms.Maps.Geocoder();
		}

		/// <summary>
		/// The origin (0,0) stands for "no result", and each read builds a new value.
		/// </summary>
		public Position NullPosition => new Position(0d, 0d);

		public async Task<Position> GeoCodeAddress(string addressString)
		{
			Position p = NullPosition;

			try
			{
				var approximateLocations = await _GeoCoder.GetPositionsForAddressAsync(addressString);
				// FirstOrDefault on an empty result gives default(Position), which is also (0,0).
				// Any exception leaves p unchanged. So no match and a failed lookup both return
				// NullPosition.
				p = approximateLocations.FirstOrDefault();

			}
			catch (Exception)
			{
			}

			return p;
		}
	}
}
