using MelveLin.DTO.Models.Pecas;
using System.Collections.Generic;

namespace MelveLin.Pecas.Relatorios
{
    /// <summary>
    /// Static fields are shared by every report in the process, so the report that fills them
    /// (PecCadastroItemSimplificadoRelatorio) runs one at a time under its lock.
    /// </summary>
    public static class DadosRelatorio
    {
        public static List<FiltroRelatorioModel> filtroRelatorio;
        public static int nroColunas;
        /// <summary>
        /// Expected to hold one width per column counted in nroColunas.
        /// </summary>
        public static float[] larguraColunas;
    }
}
