namespace MelveLin.Oficina.Model
{
    /// <summary>
    /// Body of the change of one row of the visit report: IdentificadorRegistro picks the row and
    /// NovosDadosRegistro carries its new values (as OfiServicoSolicitadoEstruturaUpdateModel).
    /// </summary>
    public class OfiRelPecaSolicitarEstruturaUpdateModel
    {
        public MelveLin.DTO.Filtros.OfiRelPecaSolicitarModel NovosDadosRegistro { get; set; }

        public MelveLin.DTO.Filtros.OfiRelPecaSolicitarBaseModel IdentificadorRegistro { get; set; }
    }
}
