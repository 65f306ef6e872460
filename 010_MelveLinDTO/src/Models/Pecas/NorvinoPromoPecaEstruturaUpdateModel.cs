namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Body of the promotion part update: the item as selected (new data) and the counter part it
    /// belongs to (the record's key), the two arguments of NorvinoPromoPecaModulo.AlteraRegistroNorvinoPromoPeca.
    /// </summary>
    public class NorvinoPromoPecaEstruturaUpdateModel
    {
        public SelPecaPaiInsereNaSelecaoModel NovosDadosRegistro { get; set; }
        public PecPecaBalcaoModel IdentificadorRegistro { get; set; }
    }
}
