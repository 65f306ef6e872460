using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Salvar o modal com as informações de emissão NF REC
    /// </summary>
    public class SalvarInfoEmissaoNFRecRequestModel : PecaDefeituosaBaseModel
    {
        

        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// NRO_SG
        /// </summary>
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        /// <summary>
        /// Total da Mercadoria
        /// </summary>
        [Required()]
        public double TotalMercadoria { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        [Required()]
        public string Observacao { get; set; }

        /// <summary>
        /// Dados Abrir Info Emissão NF REC Modal
        /// </summary>
        [Required()]
        public CriaContatoResponseModel DadosAbrirInfoEmissaoNfRecModal { get; set; }

        /// <summary>
        /// Cálculo Peso Itens
        /// </summary>
        [Required()]
        public CalculaPesoItensResponseModel CalculoPesoItens { get; set; }

        /// <summary>
        /// Condição de pagamento
        /// </summary>
        [Column("CONDICAO_PAGAMENTO")]
        public string CondicaoPagamento { get; set; }

        /// <summary>
        /// Data de certificado
        /// </summary>
        [Required()]
        [Column("DATA_CERTIFICADO")]
        public DateTime DtaCertificado { get; set; }

        /// <summary>
        /// Número da nota fiscal de lançamento
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }

        /// <summary>
        /// Departamento
        /// </summary>
        [Required()]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }

        /// <summary>
        /// Usuario
        /// </summary>
        [Required()]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }
}
