/*
 * Builds a user name and password that serialize as userName and password, choosing the pair from
 * the admin flag and the environment code.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class BaseAuth
	{
        const Int32 PRODUCAO = 1;

        const string USUARIO_ADMIN_PRD = "DMS_Admin";
        const string SENHA_ADMIN_PRD = "<ADMIN_PASSWORD_PRD>";

        const string USUARIO_ADMIN_HML = "DMS_Admin";
        const string SENHA_ADMIN_HML = "<ADMIN_PASSWORD_HML>";

        const string USUARIO_STONE_HML = "DMS";
        const string SENHA_STONE_HML = "<STONE_PASSWORD_HML>";


        /// <summary>
        /// Leaves both properties null for a caller or a deserializer to set.
        /// </summary>
        public BaseAuth()
        {
        }

        public BaseAuth(bool admin, int ambiente)
		{
            // Only an ambiente of 1 counts as production; every other value, including 0, takes
            // the second branch.
            if (ambiente == PRODUCAO)
            {
                // With admin false in production, neither property is assigned, so both stay null.
                if (admin)
                {
                    Usuario = USUARIO_ADMIN_PRD;
                    Senha = SENHA_ADMIN_PRD;
                }
            }
            else
            {
                if (admin)
                {
                    Usuario = USUARIO_ADMIN_HML;
                    Senha = SENHA_ADMIN_HML;
                }
                else
                {
                    Usuario = USUARIO_STONE_HML;
                    Senha = SENHA_STONE_HML;
                }
            }
		}

        [JsonProperty("userName")]
        public string Usuario { get; set; }

        [JsonProperty("password")]
        public string Senha { get; set; }
	}
}
