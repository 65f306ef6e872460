/*
 * A mechanic record with name, user link, section, weekday and optional Saturday schedule codes,
 * status and the last closed Cdt date.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterMecanicoModel
    {
        public int? HorarioOficinaSabado { get; set; }
        public int SecaoOficina { get; set; }
        public int HorarioOficina { get; set; }
        public DateTime UltimoCdtFechado { get; set; }
        /// <summary>
        /// CdtAberto and Produtivo are nullable chars, so null stays distinct from every flag
        /// value.
        /// </summary>
        public char? CdtAberto { get; set; }
        public int Status { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Usuario { get; set; }
        public int Mecanico { get; set; }
        public string Nome { get; set; }
        public char? Produtivo { get; set; }
    }
}
