/*
 * Sets up an HttpClient against Configurations.Baseurl with a 30-second timeout. It also declares
 * two nested data classes, DriverStats and TripRequest, which describe a driver's earnings and
 * rating and a passenger's trip request.
 */
using VallaTra.RestAPI;
using System.Text.Json;
using System.Net.Http.Json;

namespace VallaTra.Services
{
    public class UserService
    {
        private readonly HttpClient _httpClient;
        private CancellationTokenSource _listenerCts;
        private bool _isListening;

        public UserService()
        {
            _httpClient = new HttpClient();
            _httpClient.BaseAddress = new Uri(Configurations.Baseurl);
            // Requests that run longer than 30 seconds are cancelled by HttpClient and surface as
            // an exception to the caller.
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
        }

        /// <summary>
        /// Holds earnings for today and the week, a total trip count and a rating as plain settable
        /// properties.
        /// </summary>
        public class DriverStats
        {
            public double TodayEarnings { get; set; }
            public int TotalTrips { get; set; }
            public double WeeklyEarnings { get; set; }
            public double Rating { get; set; }
        }

        /// <summary>
        /// Pickup and destination each carry a text label plus latitude and longitude, and fare and
        /// distance travel alongside them.
        /// </summary>
        public class TripRequest
        {
            public string Id { get; set; }
            public string PassengerId { get; set; }
            public string PassengerName { get; set; }
            public double PassengerRating { get; set; }
            public string PickupLocation { get; set; }
            public double PickupLatitude { get; set; }
            public double PickupLongitude { get; set; }
            public string Destination { get; set; }
            public double DestinationLatitude { get; set; }
            public double DestinationLongitude { get; set; }
            public double Fare { get; set; }
            public double Distance { get; set; }
            public DateTime RequestTime { get; set; }
            public string VehicleType { get; set; }
        }
    }
}
