/*
 * Filtro element of TBuscaRecall; both values are strings, so leading zeros survive.
 */
namespace MelveLin.DTO.Requests.Fabrica.DRARORO
{
    [System.SerializableAttribute()]
    public class TFiltroRecall
    {
        public string NumeroDN { get; set; }
        public string Chassi { get; set; }
    }
}
