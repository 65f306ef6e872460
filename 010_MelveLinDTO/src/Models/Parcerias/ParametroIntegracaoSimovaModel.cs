/*
 * Holds Simova connection settings per empresa and revenda. A read variant and a save variant
 * share them. The read variant receives each flag as raw text in a JsonIgnore property and exposes
 * a computed bool. The save variant takes the same flag names as plain settable bools, so the JSON
 * shapes match in both directions.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class ParametroIntegracaoSimovaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Url { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
        public string EmpresaSimova { get; set; }
    }

    /// <summary>
    /// Flags are exposed as getter-only bools computed from the raw text. Deserializing this class
    /// therefore cannot set them; only the raw properties can be filled.
    /// </summary>
    public class ParametroIntegracaoConsultaSimovaModel : ParametroIntegracaoSimovaModel
    {
        [JsonIgnore]
        public string USA_INTEGRACAO { get; set; }
        public bool UsaIntegracao { get
            {
                // Only an exact "S" gives true; null, "N", "s" or any other text gives false. The
                // same rule holds for every flag below.
                return this.USA_INTEGRACAO == "S";
            }
        }
        [JsonIgnore]
        public string USA_GRUPO_SERVICO { get; set; }
        public bool UsaGrupoServico
        {
            get
            {
                return this.USA_GRUPO_SERVICO == "S";
            }
        }

        [JsonIgnore]
        public string INTEGRA_CDT { get; set; }
        public bool IntegraCDT { get
            {
                return this.INTEGRA_CDT == "S";
            }
        }
        [JsonIgnore]
        public string INTEGRA_DEVOLUCAO_PECA { get; set; }
        public bool IntegraDevolucaoPeca { get
            {
                return this.INTEGRA_DEVOLUCAO_PECA == "S";
            }
        }
        [JsonIgnore]
        public string INTEGRA_DIAGNOSTICO { get; set; }
        public bool IntegraDiagnostico { get
            {
                return this.INTEGRA_DIAGNOSTICO == "S";
            }
        }
        [JsonIgnore]
        public string INTEGRA_QUILOMETRAGEM { get; set; }
        public bool IntegraQuilometragem { get
            {
                return this.INTEGRA_QUILOMETRAGEM == "S";
            }
        }
    }

    /// <summary>
    /// Here the flags are ordinary bools, so a client can post them directly without the "S" text
    /// form.
    /// </summary>
    public class ParametroIntegracaoSalvaSimovaModel : ParametroIntegracaoSimovaModel
    {
        public bool UsaIntegracao { get; set; }
        public bool UsaGrupoServico { get; set; }
        public bool IntegraCDT { get; set; }
        public bool IntegraDevolucaoPeca { get; set; }
        public bool IntegraDiagnostico { get; set; }
        public bool IntegraQuilometragem { get; set; }
    }
}
