/*
 * Adds a description, type text and one-character Ativo and Autorizacao flags to the Empresa,
 * Revenda and Natureza key.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaNaturezaCampanhaGarantiaModel : ScaNaturezaCampanhaGarantiaBaseModel
    {
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public char Ativo { get; set; }
        public char Autorizacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
