/*
 * Identifies one approval by its keys and the acting Usuario, with a non-nullable decimal Valor
 * that holds 0 unless set.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PermissaoAprovadaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Funcao { get; set; }
        public int Usuario { get; set; }
        public long Aprovacao { get; set; }
        public decimal Valor { get; set; }
    }
}
