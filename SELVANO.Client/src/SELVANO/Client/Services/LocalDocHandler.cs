/*
 * Stores one boolean flag under the localStorage key "DocHandler", reading and writing it as text
 * through JS interop.
 */
using Microsoft.JSInterop;

namespace SELVANO.Client.Services
{
    public class LocalDocHandler
    {
        private readonly IJSRuntime _jsRuntime;

        public LocalDocHandler(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public async Task<bool> GetDocHandler()
        {
            var result = await _jsRuntime.InvokeAsync<string>("localStorage.getItem", "DocHandler");
            // A missing or empty item reads as false; other text is parsed by Convert.ToBoolean.
            return !string.IsNullOrEmpty(result) && Convert.ToBoolean(result);
        }

        public async Task SetDocHandler(bool value)
        {
            await _jsRuntime.InvokeVoidAsync("localStorage.setItem", "DocHandler", value.ToString());
        }
    }
}
