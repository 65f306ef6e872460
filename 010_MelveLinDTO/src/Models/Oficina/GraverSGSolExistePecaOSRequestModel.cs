using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Guardar as informações de SG para consumir após executar a procedure SP_GRAVA_SG_SOL_EXISTE_PECA_OS
    /// </summary>
    public class GraverSGSolExistePecaOSRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Código do Item do estoque
        /// </summary>
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Número da OS
        /// </summary>
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Preço à vista
        /// </summary>
        [Column("PRECO_A_VISTA")]
        public decimal PrecoAVista { get; set; }

        /// <summary>
        /// Preço da garantia
        /// </summary>
        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

        /// <summary>
        /// Preço Público atual
        /// </summary>
        [Column("PRECO_PUBLICO_ATUAL")]
        public decimal PrecoPublicoAtual { get; set; }

        /// <summary>
        /// Quantidade Defeituosa
        /// </summary>
        [Column("QUANTIDADE_DEFEITUOSA")]
        public int QuantidadeDefeituosa { get; set; }

        /// <summary>
        /// Trancação
        /// </summary>
        [Column("TRANSACAO")]
        public string Transacao { get; set; }

        /// <summary>
        /// Data da venda
        /// </summary>
        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }

        /// <summary>
        /// Contato
        /// </summary>
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <summary>
        /// Base Preço Garantia
        /// </summary>
        [Column("BASE_PRECO_GAR")]
        public char BasePrecoGar { get; set; }

        /// <summary>
        /// Percentual do preço da garantia
        /// </summary>
        [Required]
        [Column("PER_PRECO_GAR")]
        public double PerPrecoGar { get; set; }

        /// <summary>
        /// Gravar SG da Sol
        /// </summary>
        public bool GravarSGSol { get; set; }

        /// <summary>
        /// Codigo da Linha
        /// </summary>
        [Column("SC_LINHA")]
        public int ScLinha { get; set; }

        /// <summary>
        /// Marca
        /// </summary>
        [Column("MARCA")]
        public string Marca { get; set; }
    }
}
