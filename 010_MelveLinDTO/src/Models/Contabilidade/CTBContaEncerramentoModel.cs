namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Closing account key: Empresa, Revenda and Conta text.
    /// </summary>
    public class CTBContaEncerramentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Conta { get; set; }
    }
}
