using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesModel : PecIntegracoesBaseModel
    {
        [Column("ID_INTEGRACAO")]
        public int IdIntegracao { get; set; }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
