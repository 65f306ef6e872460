namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe de retorno de dados de cliente simples
    /// </summary>
    public class FatClienteSimplesModel
    {
        /// <summary>
        /// Minimal customer result: code and name only.
        /// </summary>
        public int Cliente { get; set; }
        public string Nome { get; set; }
    }
}
