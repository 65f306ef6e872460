/*
 * Shapes a result as one header with Periodo, NumeroDN and NomeDN over a list of ProcessoPergunta
 * rows, each with its own NumeroDN and an optional Prazo.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{

    public class ProcessoPergunta
    {
        public string DesProcesso { get; set; }
        public string DesOportunidade { get; set; }
        public string DesPergunta { get; set; }
        public string PlanoAcao { get; set; }
        public string NomeResponsavel { get; set; }
        public DateTime? Prazo { get; set; }
        public string NumeroDN { get; set; }
    }
    public class BuscaPlanoAcaoResult
    {
        public string Periodo { get; set; }

        public string NumeroDN { get; set; }

        public string NomeDN { get; set; }

        /// <summary>
        /// No initializer, so Processos is null until assigned and must be created before rows are
        /// added.
        /// </summary>
        public List<ProcessoPergunta> Processos { get; set; } 
    }
}
