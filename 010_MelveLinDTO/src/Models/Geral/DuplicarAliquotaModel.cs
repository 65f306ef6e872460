/*
 * Holds municipios and novaAliquota as plain strings, left for the reader to parse.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class DuplicarAliquotaModel
    {
        public string municipios { get; set; }
        public string novaAliquota { get; set; }
    }
}
