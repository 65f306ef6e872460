namespace MelveLin.Oficina.Model
{
    /// <summary>
    /// Body of the change of one row of the visit report: IdentificadorRegistro picks the row and
    /// NovosDadosRegistro carries its new values (as OfiServicoSolicitadoEstruturaUpdateModel).
    /// </summary>
    public class OfiRelPecaAplicadaEstruturaUpdateModel
    {
        public MelveLin.DTO.Filtros.OfiRelPecaAplicadaModel NovosDadosRegistro { get; set; }

        public MelveLin.DTO.Filtros.OfiRelPecaAplicadaBaseModel IdentificadorRegistro { get; set; }
    }
}
