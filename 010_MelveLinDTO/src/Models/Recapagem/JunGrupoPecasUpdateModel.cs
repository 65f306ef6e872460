namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Parameters of an UPDATE of JUN_GRUPO_PECAS: the new values (registro) under their own names and the key of
    /// the row to change (identificadorRegistro) as Original*.
    /// </summary>
    public class JunGrupoPecasUpdateModel : JunGrupoPecasModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalSequencia { get; set; }

        public JunGrupoPecasUpdateModel()
        {
        }

        public JunGrupoPecasUpdateModel(JunGrupoPecasModel registro, JunGrupoPecasBaseModel identificadorRegistro)
        {
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalSequencia = identificadorRegistro.Sequencia;

            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            Sequencia = registro.Sequencia;
            Marca = registro.Marca;
            Grupo = registro.Grupo;
            CodigoGrupoAlvodor = registro.CodigoGrupoAlvodor;
            DesGrupoAlvodor = registro.DesGrupoAlvodor;
            StatusEnvioAlvodor = registro.StatusEnvioAlvodor;
        }
    }
}
