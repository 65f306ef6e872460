/*
 * A vehicle's life-cycle contact: chassis, previous contact and mileage, expected and completed
 * dates, months, situation, notes and the CicloVidaId it belongs to.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloVidaContatoModel : OfiCicloVidaContatoBaseModel
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public long? ContatoAnterior { get; set; }
        public DateTime DtaPrevista { get; set; }
        public long? Contato { get; set; }
        public string Chassi { get; set; }
        public int? KilometragemAnterior { get; set; }
        public int Kilometragem { get; set; }
        public DateTime DtaContatoAnterior { get; set; }
        public int QtdMeses { get; set; }
        public DateTime? DtaAtualizacao { get; set; }
        public int Usuario { get; set; }
        public string Observacoes { get; set; }
        public int CicloVidaId { get; set; }
        public char Situacao { get; set; }
        public DateTime DtaRealizacao { get; set; }
        /// <summary>
        /// This Id hides the base Id, so the base and derived properties hold separate values.
        /// </summary>
        public long Id { get; set; }
    }
}
