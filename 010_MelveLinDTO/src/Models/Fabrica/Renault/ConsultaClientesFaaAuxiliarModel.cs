namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Values the client search of the contact screen reads on its way: the CRM blocking flags
    /// (CAC_PARAMETRO) and the seller's department with the dealer's default contact type.
    /// </summary>
    public class ConsultaClientesFaaAuxiliarModel
    {
        public string BloqueioContatoPorCliente { get; set; }
        public string PesqContatoOutrasRev { get; set; }
        public int DepartamentoUsuario { get; set; }
        public long TipoContato { get; set; }
        public long SubtipoContato { get; set; }
    }
}
