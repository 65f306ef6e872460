/*
 * Copies the key from identificadorRegistro into the Original* fields and every field from
 * registro into the properties declared by OfiRelPecaSolicitarModel.
 */
namespace MelveLin.DTO.Filtros
{
    /// <summary>
    /// Update parameters: the new values from registro and the key the row is stored under
    /// (Original*) from identificadorRegistro.
    /// </summary>
    public class OfiRelPecaSolicitarUpdateModel : OfiRelPecaSolicitarModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroRelatorio { get; set; }
        public int OriginalSequencia { get; set; }

        public OfiRelPecaSolicitarUpdateModel(OfiRelPecaSolicitarModel registro, OfiRelPecaSolicitarBaseModel identificadorRegistro)
        {
            // identificadorRegistro is typed as the base model. If an OfiRelPecaSolicitarModel is
            // passed here, the hidden base properties are read, not the redeclared ones.
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalNroRelatorio = identificadorRegistro.NroRelatorio;
            OriginalSequencia = identificadorRegistro.Sequencia;
            Codigo = registro.Codigo;
            DesCodigo = registro.DesCodigo;
            Quantidade = registro.Quantidade;
            // These assignments set the properties redeclared in OfiRelPecaSolicitarModel, so the
            // hidden base-class key properties of this object keep their default of zero.
            Empresa = registro.Empresa;
            NroRelatorio = registro.NroRelatorio;
            Revenda = registro.Revenda;
            Sequencia = registro.Sequencia;
        }
    }
}
