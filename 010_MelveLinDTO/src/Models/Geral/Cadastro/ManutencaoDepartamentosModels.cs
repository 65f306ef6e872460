/*
 * Holds a department record under an empresa and revenda pair; only the first six members are
 * Required, and the rest may stay null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class ManutencaoDepartamentosModels
    {
        /// <summary>
        /// Required never fails on the three int members, because an int cannot be null; unset
        /// numbers arrive as 0.
        /// </summary>
        [Required]
        public int empresa { get; set; }
        [Required]
        public int revenda { get; set; }
        [Required]
        public int departamento { get; set; }
        /// <summary>
        /// Required strings reject null, empty and whitespace-only text but have no length limit.
        /// </summary>
        [Required]
        public string nome { get; set; }
        [Required]
        public string identificacao { get; set; }
        [Required]
        public string cobraTaxa { get; set; }
        public string expedicao { get; set; }
        public string nomeAbreviacao { get; set; }
        public string modalidade { get; set; }
        public char? inativoConsultas { get; set; }
        public char? setor { get; set; }
        public string codAtividadeServico { get; set; }
        public string codigoCNAE { get; set; }
        public string desCodAtividade { get; set; }
        public string desCodigoCNAE { get; set; }
        public string NFSCodigoTributacaoMunicipio { get; set; }
        public char? NFEEnviaPDF { get; set; }
        public char? naoReterISSQN { get; set; }
        public string tipoTransacao { get; set; }
        public string codServicoSped { get; set; }
        public string desServicoSped { get; set; }
    }
}
