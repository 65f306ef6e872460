namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class RecepcaoBoasVindasModel
    {
        /// <summary>
        /// The welcome contact to mark as done: the dealer's record (Ficha), who did it, and
        /// Realizado = 1 when the contact was made (which also cancels the pending follow-up).
        /// </summary>
        public class FiltroRealizarBoasVindas
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public long Ficha { get; set; }
            public int Usuario { get; set; }
            public int Realizado { get; set; }
        }
    }
}
