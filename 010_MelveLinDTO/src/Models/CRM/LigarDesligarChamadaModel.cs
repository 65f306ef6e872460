namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Dial or hang-up data for the telephone exchange, adding Numero, DDD, TempoEspera and
    /// RamalOrigem to the members inherited from CentralTelefonicaConstructorModel.
    /// </summary>
    public class LigarDesligarChamadaModel : CentralTelefonicaConstructorModel
    {
        public string Numero { get; set; }
        public int TempoEspera { get; set; }
        public string DDD { get; set; }
        public int RamalOrigem { get; set; }
    }
}
