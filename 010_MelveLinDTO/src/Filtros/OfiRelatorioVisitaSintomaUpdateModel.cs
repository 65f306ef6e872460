/*
 * The object is filled only by its constructor, so both sources must exist when it is built. For
 * example, moving a row from Sintoma 3 to Sintoma 5 passes an identifier with Sintoma 3 and a
 * registro with Sintoma 5, giving OriginalSintoma 3 and Sintoma 5.
 */
using MelveLin.Oficina.Model;

namespace MelveLin.DTO.Filtros
{
    /// <summary>
    /// Update parameters: the new values from registro and the key the row is stored under
    /// (Original*) from identificadorRegistro.
    /// </summary>
    public class OfiRelatorioVisitaSintomaUpdateModel : OfiRelatorioVisitaSintomaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroRelatorio { get; set; }
        public int OriginalSintoma { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException at its first read. There is no
        /// parameterless constructor, so instances come only through this path. The key and value
        /// groups set distinct properties, so the order of the assignments has no effect.
        /// </summary>
        public OfiRelatorioVisitaSintomaUpdateModel(OfiRelatorioVisitaSintomaModel registro, OfiRelatorioVisitaSintomaBaseModel identificadorRegistro)
        {
            OriginalEmpresa = identificadorRegistro.Empresa;
            OriginalRevenda = identificadorRegistro.Revenda;
            OriginalNroRelatorio = identificadorRegistro.NroRelatorio;
            OriginalSintoma = identificadorRegistro.Sintoma;
            Empresa = registro.Empresa;
            Revenda = registro.Revenda;
            NroRelatorio = registro.NroRelatorio;
            Sintoma = registro.Sintoma;
            DescSintoma = registro.DescSintoma;
            DescCausa = registro.DescCausa;
            DescSolucao = registro.DescSolucao;
        }
    }
}
