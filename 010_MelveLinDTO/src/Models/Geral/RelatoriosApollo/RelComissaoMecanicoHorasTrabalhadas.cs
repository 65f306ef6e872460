/*
 * Two row shapes that share Empresa, Revenda, Mecanico, NomeMecanico and the hours and commission
 * values. The analytic one adds per-order detail (NroOs, DescricaoServico, DataInicio, DataFim);
 * the synthetic one has none.
 */
using System;

namespace MelveLin.DTO.Models.Geral.RelatoriosApollo
{
    public class RelComissaoMecanicoHorasTrabalhadasAnaliticoModel
    {    
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        /// <summary>
        /// A string, so any leading characters in the order number are kept as given.
        /// </summary>
        public string NroOs { get; set; }
        public string DescricaoServico { get; set; }
        public float MecanicoHorasTrabalhadas { get; set; }
        public float ValorComissaoMecanico { get; set; }
    }

    public class RelComissaoMecanicoHorasTrabalhadasSinteticoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public string NomeMecanico { get; set; }
        public float MecanicoHorasTrabalhadas { get; set; }
        public float ValorComissaoMecanico { get; set; }
    }
}
