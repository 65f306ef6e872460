/*
 * Request and response bodies for obtaining an access token with a user name, password and secret
 * hash. Under Newtonsoft.Json's default naming the property names, uppercase ones included, become
 * the JSON keys exactly as written, so renaming a property changes the wire format.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet
{
    public class RecalTokenRequestModel
    {
        public string AuthFlow { get; set; }
        public string ClientId { get; set; }
        /// <summary>
        /// Created together with the request, so callers can fill USERNAME, PASSWORD and
        /// SECRET_HASH without a null check.
        /// </summary>
        public AuthParametersModel AuthParameters { get; set; } = new AuthParametersModel();
    }

    public class AuthParametersModel
    {
        public string USERNAME { get; set; }
        public string PASSWORD { get; set; }
        public string SECRET_HASH { get; set; }
    }

    public class RecallTokenResponseModel
    {
        public AuthenticationResultModel AuthenticationResult { get; set; }
    }

    public class AuthenticationResultModel
    {
        public string AccessToken { get; set; }
        public int ExpiresIn { get; set; }
        public string IdToken { get; set; }
        public NewDeviceMetadataModel NewDeviceMetadata { get; set; }
        public string RefreshToken { get; set; }
        public string TokenType { get; set; }
    }

    public class NewDeviceMetadataModel
    {
        public string DeviceGroupKey { get; set; }
        public string DeviceKey { get; set; }
    }
}
