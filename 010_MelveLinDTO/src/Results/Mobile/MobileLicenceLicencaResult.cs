/*
 * Carries licence data in which validity and device count are strings, not dates or numbers.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class MobileLicenceLicencaResult
    {
        public string CodigoIdentificacao { get; set; }
        public string ValidadeLicenca { get; set; }
        public string NumeroDispositivos { get; set; }
        public string Chave { get; set; }
        public string CodigoFilial { get; set; }
        /// <summary>
        /// Neither list has an initializer, so both stay null until a caller assigns them.
        /// </summary>
        public List<string> FuncionalidadeCod { get; set; }
        public List<string> FuncionalidadeDesc { get; set; }
    }
}
