/*
 * Plain data holders with no logic beyond auto-properties; RootObject groups one list of each item
 * shape, and nothing here fills or checks them.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public class ProcedimentoList
    {
        public string Procedimento { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// Check holds text, unlike the Boolean Marcacao on the other item types.
        /// </summary>
        public string Check { get; set; }
        public int ID { get; set; }
    }

    public class SolucaoList
    {
        public string Descricao { get; set; }
        public int ID { get; set; }
    }

    public class EstaticoList
    {
        public string Descricao { get; set; }
        public Boolean Marcacao { get; set; }
        public int ID { get; set; }
    }

    public class DinamicoList
    {
        public string Descricao { get; set; }
        public Boolean Marcacao { get; set; }
        public int ID { get; set; }
    }

    public class RootObject
    {
        /// <summary>
        /// Each list property shares its name with its element type and has no initializer, so it
        /// is null until assigned.
        /// </summary>
        public List<ProcedimentoList> ProcedimentoList { get; set; }
        public List<SolucaoList> SolucaoList { get; set; }
        public List<EstaticoList> EstaticoList { get; set; }
        public List<DinamicoList> DinamicoList { get; set; }
    }
}
