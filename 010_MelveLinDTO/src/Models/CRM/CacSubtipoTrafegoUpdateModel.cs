namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row.
    /// </summary>
    public class CacSubtipoTrafegoUpdateModel : CacSubtipoTrafegoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalOrigemTrafego { get; set; }
        public int OriginalSubtipo { get; set; }

        public CacSubtipoTrafegoUpdateModel(CacSubtipoTrafegoModel registro, CacSubtipoTrafegoBaseModel identificadorRegistro)
        {
            Empresa = registro.Empresa;
            OrigemTrafego = registro.OrigemTrafego;
            Subtipo = registro.Subtipo;
            DesSubtipo = registro.DesSubtipo;
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalOrigemTrafego = identificadorRegistro.OrigemTrafego;
            OriginalSubtipo = identificadorRegistro.Subtipo;
        }
    }
}
