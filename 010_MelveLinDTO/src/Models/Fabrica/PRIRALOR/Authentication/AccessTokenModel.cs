/*
 * Keeps one process-wide access token behind a private constructor. SetAccessToken creates the
 * single instance under a double-checked lock and completes the task that WaitForToken returns.
 * Callers can therefore await WaitForToken and then read the token through GetAccessToken.
 */
using System;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication
{
    public sealed class AccessTokenModel
    {
        public static readonly object _lock = new object();
        private static TaskCompletionSource<bool> _tokenGenerated = new TaskCompletionSource<bool>();
        private static AccessTokenModel _AccessToken;

        private AccessTokenModel()
        {
        }

        public string Token
        {
            get; private set;
            
        }

        public static AccessTokenModel SetAccessToken(string token)
        {
            if (_AccessToken == null)
            {
                lock (_lock)
                {
                    // The inner check stops two threads that both passed the outer check from
                    // creating two instances. Only the first call stores a token; a later call
                    // with another value returns the existing instance with its first token
                    // unchanged.
                    if (_AccessToken == null)
                    {
                        _AccessToken = new AccessTokenModel();
                        _AccessToken.Token = token;

                        // Sinaliza que o token foi gerado

                        _tokenGenerated.TrySetResult(true);

                        Console.WriteLine("Token gerado.");
                    }
                }
            }
             
            return _AccessToken;
        }

        /// <summary>
        /// Returns null until SetAccessToken has run once.
        /// </summary>
        public static AccessTokenModel GetAccessToken()
        {
            return _AccessToken;
        }

        // Método para aguardar a geração do token
        public static Task WaitForToken()
        {
            return _tokenGenerated.Task;
        }
    }
}
