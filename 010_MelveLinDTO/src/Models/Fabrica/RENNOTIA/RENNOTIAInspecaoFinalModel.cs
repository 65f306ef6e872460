/*
 * Holds the state of a final inspection: a finished flag plus five row lists for procedures,
 * solutions, static checks, dynamic checks and defects. Static and dynamic rows have the same
 * shape but are distinct types, while defects reuse the procedure row type.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RENNOTIAInspecaoFinalModel
    {

        public bool Finalizada { get; set; }
        /// <summary>
        /// Each list starts empty rather than null, so callers can add or iterate without a null
        /// check unless something assigns null explicitly.
        /// </summary>
        public List<RENNOTIAInspecaoFinalProcedimenoModel> ProcedimentoList { get; set; } = new();
        public List<RENNOTIAInspecaoFinalSolucaoModel> SolucaoList { get; set; } = new();
        public List<RENNOTIAInspecaoFinalEstaticoModel> EstaticoList { get; set; } = new();
        public List<RENNOTIAInspecaoFinalDinamicoModel> DinamicoList { get; set; } = new();
        /// <summary>
        /// Because DefeitoList reuses the procedure row, each defect has Procedimento, Observacao
        /// and a string Check rather than a bool mark.
        /// </summary>
        public List<RENNOTIAInspecaoFinalProcedimenoModel> DefeitoList { get; set; } = new();
    }

    public class RENNOTIAInspecaoFinalProcedimenoModel
    {
        public int ID { get; set; }
        public string? Procedimento { get; set; }        
        public string? Observacao { get; set; }
        public string? Check { get; set; }
    }

    public class RENNOTIAInspecaoFinalSolucaoModel
    {
        public int ID { get; set; }
        public string? Descricao { get; set; }
    }

    public class RENNOTIAInspecaoFinalEstaticoModel
    {
        public int ID { get; set; }
        public string? Descricao { get; set; }
        public bool Marcacao { get; set; }
    }

    public class RENNOTIAInspecaoFinalDinamicoModel
    {
        public int ID { get; set; }
        public string? Descricao { get; set; }
        public bool Marcacao { get; set; }
    }
}
