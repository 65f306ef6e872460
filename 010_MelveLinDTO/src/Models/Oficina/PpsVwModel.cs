using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Request and response shapes for the manufacturer warranty-check login and chassis query,
    /// nested under one outer type.
    /// </summary>
    public class PpsVwModel
    {
        public class IdentificacaoPps
        {
            /// <summary>
            /// Nullable with Required so that a missing value fails model validation instead of
            /// silently binding to zero.
            /// </summary>
            [Required]
            public int? empresa { get; set; }       // numero da empresa que possui um PPS
            [Required]
            public int? revenda { get; set; }       // codigo da revenda dentro da empresa a que pertence o PPS

            [Required]
            public int? contato { get; set; }       // codigo do contato na loja que esta pedindo a consulta
            /// <summary>
            /// Plain bool, not required: when omitted it binds to false.
            /// </summary>
            public bool homolog { get; set; }       // indica se consulta esta sendo realizada em ambiente de homologação ou não
        }

        public class Chassi
        {
            [Required]
            public int? empresa { get; set; }       // numero da empresa que possui um PPS
            [Required]
            public int? revenda { get; set; }       // codigo da revenda dentro da empresa a que pertence o PPS
            /// <summary>
            /// Required rejects a null chassis during validation; whether an empty string passes
            /// depends on the attribute's AllowEmptyStrings setting.
            /// </summary>
            [Required]
            public string chassi { get; set; }      // Chassi do Veículo

            public bool homolog { get; set; }       // indica se consulta esta sendo realizada em ambiente de homologação ou não
        }

        public class CredenciaisPPS
        {
            /// <summary>
            /// Lowercase underscore names match the login payload's field names, so renaming them
            /// changes the serialized keys.
            /// </summary>
            public string vw_user { get; set; }
            public string vw_password { get; set; }
        }

        public class Token
        {
            public string token { get; set; }
        }
    }
}
