/*
 * Pairs a CacSubtipoTrafegoModel of new values with the three-int key of the stored row.
 */
namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class CacSubtipoTrafegoEstruturaUpdateModel
    {
        public CacSubtipoTrafegoModel NovosDadosRegistro { get; set; }
        public CacSubtipoTrafegoBaseModel IdentificadorRegistro { get; set; }
    }
}
