/*
 * Exposes a remote Cloud Code module endpoint as a local async method, using the service instance
 * the constructor stores.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.CloudCode;

namespace Unity.Services.CloudCode.GeneratedBindings
{

    public class Proxy
    {

        private readonly ICloudCodeService k_Service;

        public Proxy(ICloudCodeService service)
        {
            k_Service = service;
        }

        public async Task<string> GetGanjaFarmerApiKey()
        {
            // Sends no arguments and deserializes the endpoint's reply as a string; any exception
            // from the call propagates through the await.
            return await k_Service.CallModuleEndpointAsync<string>("GanjaFarmerCCRM", "GetGanjaFarmerApiKey", new Dictionary<string,object> { });
        }

    }

}
