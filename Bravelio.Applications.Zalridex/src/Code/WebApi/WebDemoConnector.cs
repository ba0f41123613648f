/*
 * Client for a web service that lists device serial numbers, returns device state, and changes
 * temperature and switch state. Each public method checks the serial number and builds a relative
 * GET path as a FormattableString. SecureFunction or SecureAction then formats the path with en-US
 * culture, creates the HttpClient on first use and sends the request. Failures are logged and not
 * rethrown. SecureFunction then returns default(T), which callers receive as null, and
 * SecureAction simply returns.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Pelranix.Components.Extensions.Tracing;
using Pelranix.Components.Extensions.Extensions;
using Bravelio.Applications.Zalridex.Code.Extensions;
using System.Globalization;
using Bravelio.Applications.Zalridex.Data.Models;

namespace Bravelio.Applications.Zalridex.Code.WebApi
{

    public class WebDemoConnector
    {


        private HttpClient m_Client;

        /// <summary>
        /// Used as the base address whenever ServiceAddress is null at client creation.
        /// </summary>
        private string m_ClientBaseAddress = "https://grill-service.example/";

        /// <summary>
        /// Setting: the address of the grill web service; when set (before the first call), it
        /// replaces the default address.
        /// </summary>
        public static string ServiceAddress { get; set; }

        public WebDemoConnector()
        {
            InitializeThings();
        }

        private void InitializeThings()
        {

        }


        public async Task<string[]> GetSerialNumbers()
        {
            return await SecureFunction<string[]>($"api/zalridex/getserialnumbers");


        }



        /// <summary>
        /// Null, empty or whitespace serial numbers raise ArgumentException. The response is
        /// deserialized as ZalridexDeviceWeb and returned as its base type, or null on failure.
        /// </summary>
        public async Task<ZalridexDevice> GetDevice(string serialNumber)
        {

            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException(serialNumber + " darf nicht leer sein.");
            }

            return await SecureFunction<ZalridexDeviceWeb>($"api/zalridex/getdevice?serialnumber={serialNumber}");


        }

        public async Task<double?> SetTemperatur(string serialNumber, double temperature)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException(serialNumber + " darf nicht leer sein.");
            }


            // The temperature is sent with three decimals and a dot separator, because of the
            // en-US formatting in SecureFunction. For example, 72.5 becomes temperature=72.500
            // whatever the device culture.
            return await SecureFunction<double?>($"api/zalridex/settemperatur?serialnumber={serialNumber}&temperature={temperature:0.000}");


        }

        public async Task<double?> ChangeTemperatur(string serialNumber, double changeTemperature)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException(serialNumber + " darf nicht leer sein.");
            }


            return await SecureFunction<double?>($"api/zalridex/changetemperatur?serialnumber={serialNumber}&changetemperature={changeTemperature:0.000}");


        }

        public async Task SetSwitchedOn(string serialNumber, bool switchedOn)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException(serialNumber + " darf nicht leer sein.");
            }


            // The bool is formatted as True or False in the query.
            await SecureAction($"api/zalridex/setswitchedon?serialnumber={serialNumber}&switchedon={switchedOn}");


        }

        public async Task<bool?> ToggleSwitchedOn(string serialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException(serialNumber + " darf nicht leer sein.");
            }


            return await SecureFunction<bool?>($"api/zalridex/toggleswitchedon?serialnumber={serialNumber}");


        }

        public async Task<bool?> GetSwitchedOn(string serialNumber)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
            {
                throw new ArgumentException(serialNumber + " darf nicht leer sein.");
            }


            return await SecureFunction<bool?>($"api/zalridex/getswitchedon?serialnumber={serialNumber}");


        }


        /// <summary>
        /// Works like SecureFunction but ignores the response body. A non-success status throws
        /// inside the try and is only logged.
        /// </summary>
        private async Task SecureAction(FormattableString requestUri)
        {
            try
            {
                var culture = CultureInfo.GetCultureInfo("en-US");


                EnsureHttpClient();

                HttpResponseMessage response = await m_Client.GetAsync(requestUri.ToString(culture));

                response.EnsureSuccessStatusCode();

            }
            catch (Exception ex)
            {
                TraceX.WriteHandledException("SecureAction", GetType().Name, null, ex, true);
            }
        }



        private async Task<T> SecureFunction<T>(FormattableString requestUri)
        {
            try
            {
                var culture = CultureInfo.GetCultureInfo("en-US");

                EnsureHttpClient();

                HttpResponseMessage response = await m_Client.GetAsync(requestUri.ToString(culture));


                // Any non-2xx status throws here. HTTP errors, timeouts and unreadable JSON
                // therefore all end in the catch, which returns default(T).
                response.EnsureSuccessStatusCode();

                 return await response.Content.ReadAsJsonAsync<T>();

            }
            catch (Exception ex)
            {
                TraceX.WriteHandledException("SecureFunction", GetType().Name, null, ex, true);
                return default(T);
            }
        }

        private void EnsureHttpClient()
        {
            // The client is built once per connector and then reused, so the base address is fixed
            // at that moment. The Accept header asks for JSON, responses are buffered up to 256000
            // bytes, and requests time out after 5 minutes.
            if (m_Client == null)
            {
                DisposeHttpClient();


                m_Client = new HttpClient()
                {
                    BaseAddress = new Uri(ServiceAddress ?? m_ClientBaseAddress)
                };
                m_Client.DefaultRequestHeaders.Accept.Clear();
                m_Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                m_Client.MaxResponseContentBufferSize = 256000;
                m_Client.Timeout = new TimeSpan(0, 5, 0);

            }
        }


        private void DisposeHttpClient()
        {
            if (m_Client != null)
            {
                m_Client.Dispose();
            }

        }
    }
}
