namespace MelveLin.DTO.Models.Faturamento
{
    public class PerceguirModel
    {
        /// <summary>
        /// The count of the pursuit query (count(*) Quantidade).
        /// </summary>
        public double Quantidade { get; set; }
    }
}
