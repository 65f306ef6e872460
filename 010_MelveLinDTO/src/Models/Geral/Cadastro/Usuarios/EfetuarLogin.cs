using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    /// Every field is nullable, so an empty body still binds and checks are left to the caller.
    /// </summary>
    public class EfetuarLogin
    {

        ///<summary>
        /// Login do Usuário
        /// </summary>
        public string? login { get; set; }

        /// <summary>
        /// Senha do usuário
        /// </summary>
        public string? senha { get; set; }

        
        /// <summary>
        ///     Define o código da filial que o usuário está acessando (Obtido junto ao Central)
        /// </summary>
        public string? CodigoFilial { get; set; }


        /// <summary>
        /// Define se a senha está encriptografada ou não
        /// </summary>
        public bool? Encrypted { get; set; }
        

        /// <summary>
        /// Data do processamento
        /// </summary>
        [JsonProperty(PropertyName = "dataProcessamento")]
        public DateTime? DataProcessamento { get; set; }

    }
}
