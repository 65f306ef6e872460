using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Key of a VEI_DESCRICAO_PADRAO row (company and description), as the update screen sends the
    /// stored row's key.
    /// </summary>
    public class VeiDescricaoPadraoBaseModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("DESCRICAO_PADRAO")]
        public string DescricaoPadrao { get; set; }
    }
}
