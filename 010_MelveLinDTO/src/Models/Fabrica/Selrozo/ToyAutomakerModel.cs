/*
 * Lookup rows for a brand, model, year and version picker, each pairing a numeric code with a
 * display name. DadosAutomakerVersoes joins brand, model and version codes in one row.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyAutomakerAnosModel
    {
        public int CodigoAno { get; set; }
        public string AnoModelo { get; set; }
    }
    public class ToyAutomakerMarcasModel
    {
        public int codigoMarca { get; set; }
        public string nomeMarca { get; set; }
    }
    public class ToyAutomakerModelosModel
    {
        public int codigoModelo { get; set; }
        public string nomeModelo { get; set; }
    }
    public class ToyAutomakerVersoesModel
    {
        public long CodigoVersao { get; set; }
        public string NomeVersao { get; set; }
    }
    /// <summary>
    /// Carries the user's selection as one string; how several selected items are packed into it is
    /// up to whoever produces and reads it.
    /// </summary>
    public class SelRegistroCodigoFipeRequest
    {
        public string Selecionados { get; set; }
    }
    public class DadosAutomakerVersoes
    {
        public int CodigoMarca { get; set; }
        public int CodigoModelo { get; set; }
        public int VersaoModelo { get; set; }
        public string NomeVersao { get; set; }
    }
}
