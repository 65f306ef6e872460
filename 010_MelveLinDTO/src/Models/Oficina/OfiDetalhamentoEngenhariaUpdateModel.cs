namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Update parameters: the new values from registro and the key the row is stored under
    /// (Original*) from identificadorRegistro.
    /// </summary>
    public class OfiDetalhamentoEngenhariaUpdateModel : OfiDetalhamentoEngenhariaModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalDetalhamentoEngenharia { get; set; }

        public OfiDetalhamentoEngenhariaUpdateModel(OfiDetalhamentoEngenhariaModel registro, OfiDetalhamentoEngenhariaBaseModel identificadorRegistro)
        {
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalDetalhamentoEngenharia = identificadorRegistro.DetalhamentoEngenharia;
            Empresa = registro.Empresa;
            DetalhamentoEngenharia = registro.DetalhamentoEngenharia;
            DesDetalhamentoCompleta = registro.DesDetalhamentoCompleta;
            DesDetalhamentoresumida = registro.DesDetalhamentoresumida;
        }
    }
}
