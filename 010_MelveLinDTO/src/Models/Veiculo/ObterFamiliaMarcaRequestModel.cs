namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Requests families and brands for one company; Empresa carries no validation.
    /// </summary>
    public class ObterFamiliaMarcaRequestModel
    {
        /// <summary>
        /// cod da empresa
        /// </summary>
        public int Empresa { get; set; }
    }
}
