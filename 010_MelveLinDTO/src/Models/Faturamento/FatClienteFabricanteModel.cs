namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe de retorno de dados de cliente fabricante
    /// </summary>
    public class FatClienteFabricanteModel
    {
        /// <summary>
        /// Manufacturer customer: code, name and CNPJ as text.
        /// </summary>
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string Cnpj { get; set; }
    }
}
