namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Retorno dos dados de CPF/CNPJ e FisJur de acordo com o código do cliente
    /// </summary>
    public class CpfCnpjFisJurModel
    {
        /// <summary>
        /// Both fields are strings, so callers must parse the CPF or CNPJ.
        /// </summary>
        public string FisJur { get; set; }
        public string CpfCnpj { get; set; }
    }
}
