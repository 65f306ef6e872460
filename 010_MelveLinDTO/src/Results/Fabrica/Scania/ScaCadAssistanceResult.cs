/*
 * Result row for one assistance record, holding its id, the Empresa and Revenda codes with the
 * dealer name, the client's CNPJ and name, and a one-character status code next to its description
 * text.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaCadAssistanceResult
    {
        public int IdAssistance { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeRevenda { get; set; }
        public string CnpjCliente { get; set; }
        public string NomeCliente { get; set; }
        public char CodSituacao { get; set; }
        public string DescSituacao { get; set; }
    }
}
