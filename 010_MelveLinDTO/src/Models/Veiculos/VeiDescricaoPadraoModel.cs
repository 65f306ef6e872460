using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiDescricaoPadraoModel : VeiDescricaoPadraoBaseModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("DESCRICAO_PADRAO")]
        public string DescricaoPadrao { get; set; }

        [Column("TEXTO_PADRAO")]
        public string TextoPadrao { get; set; }
        public int Codigo { get; set; }
    }
}
