namespace MelveLin.DTO.Models.Oficina
{
    public class LancaCdtSimplesRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public List<LancaCdtSimplesItemModel> Lancamentos { get; set; }
    }

    /// <summary>
    /// One clocking of a mechanic on a work order launch: a start, an end, or both (the end then
    /// closes the entry the start opened).
    /// </summary>
    public class LancaCdtSimplesItemModel
    {
        public int Mecanico { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public DateTime? HoraInicio { get; set; }
        public DateTime? HoraFim { get; set; }
        public double Quantidade { get; set; }
        public char TipoHora { get; set; }
        public char ManterAberto { get; set; }
        public int? Motivo { get; set; }
    }
}
