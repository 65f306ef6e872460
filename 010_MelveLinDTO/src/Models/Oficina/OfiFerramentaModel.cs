/*
 * Groups tool models keyed by Empresa and Revenda. The shared base declares those two required
 * keys, and the request and available-tool models inherit them. The response model stands alone
 * and carries no keys, only the tool code, description and three quantities.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFerramentaBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Ferramenta and DesFerramenta are optional, so a request may carry only the two base keys.
    /// </summary>
    public class GetFerramentaByEmpresaRevendaRequestModel : OfiFerramentaBaseModel
    {

        [Column("FERRAMENTA")]
        public string? Ferramenta { get; set; }

        [Column("DES_FERRAMENTA")]
        public string? DesFerramenta { get; set; }

    }

    public class GetFerramentaByEmpresaRevendaResponseModel
    {
        [Column("FERRAMENTA")]
        public string? Ferramenta { get; set; }

        [Column("DES_FERRAMENTA")]
        public string? DesFerramenta { get; set; }

        [Column("QTD_REAL")]
        public long QtdReal { get; set; }

        [Column("QTD_ALOCADA")]
        public long QtdAlocada { get; set; }
        
        [Column("QTD")]
        public long Qtd { get; set; }
    }


    /// <summary>
    /// Unlike the response model, its properties have no Column attributes, and it adds Locacao and
    /// a Disponivel count.
    /// </summary>
    public class OfiFerramentaDisponivelModel : OfiFerramentaBaseModel
    {
        public string? Ferramenta { get; set; }

        public string? DesFerramenta { get; set; }

        public string? Locacao { get; set; }

        public long Disponivel { get; set; }

        public long QtdReal { get; set; }

        public long QtdAlocada { get; set; }
    }
}
