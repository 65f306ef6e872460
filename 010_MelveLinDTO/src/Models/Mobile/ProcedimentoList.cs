/*
 * Lists that make up one checklist document: procedures with a note and a check value, solutions,
 * and two sets of markable entries. Each entry carries its own ID, and RootObject gathers the four
 * lists.
 */
using System.Collections.Generic;


namespace MelveLin.DTO.Models.Mobile
{
    public class ProcedimentoList
    {
        public string Procedimento { get; set; }
        public string Observacao { get; set; }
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
        public bool Marcacao { get; set; }
        public int ID { get; set; }
    }

    public class DinamicoList
    {
        public string Descricao { get; set; }
        public bool Marcacao { get; set; }
        public int ID { get; set; }
    }

    /// <summary>
    /// The lists have no initializer, so any list absent from the input stays null.
    /// </summary>
    public class RootObject
    {
        public List<ProcedimentoList> ProcedimentoList { get; set; }
        public List<SolucaoList> SolucaoList { get; set; }
        public List<EstaticoList> EstaticoList { get; set; }
        public List<DinamicoList> DinamicoList { get; set; }
    }
}
