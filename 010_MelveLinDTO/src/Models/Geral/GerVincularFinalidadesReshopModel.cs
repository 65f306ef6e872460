/*
 * Models links between local purpose codes and Reshop purposes. Each link holds a list of local
 * codes, a description and an optional Reshop code. FinalidadesModel combines the list of local
 * purpose descriptions with the list of links. Every constructor here starts its lists empty, so a
 * new object has no null lists.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class FinalidadesReshopModel
    {
        /// <summary>
        /// Codigo and CodigoFinalidade are nullable, while DescricaoFinalidade is not.
        /// </summary>
        public string? Codigo { get; set; }
        public string DescricaoFinalidade { get; set; }
        public string? CodigoFinalidade { get; set; }
    }
    public class VinculoFinalidades
    {
        public VinculoFinalidades()
        {
            // Starts Finalidades empty, so it is not null unless a caller sets it to null.
            Finalidades = new List<VinculoFinalidadesReshopModel>();
        }
        public List<VinculoFinalidadesReshopModel> Finalidades { get; set; }
    }
    /// <summary>
    /// Maps several local purpose codes in FinalidadesBeltaro to a single Reshop purpose, which can
    /// be null while unmapped.
    /// </summary>
    public class VinculoFinalidadesReshopModel
    {
        public VinculoFinalidadesReshopModel()
        {
            // Starts FinalidadesBeltaro empty, so a new link holds no local codes.
            FinalidadesBeltaro = new List<string>();
        }
        public List<string> FinalidadesBeltaro {get;set;}
        public string Descricao { get; set; }
        public string? FinalidadeReshop { get; set; }
    }

    public class FinalidadeBeltaroModel
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
    public class FinalidadesModel
    {
        public FinalidadesModel()
        {
            // Both lists start empty, so neither is null on a new object.
            DescricaoFinalidades = new List<FinalidadeBeltaroModel>();
            Finalidades = new List<VinculoFinalidadesReshopModel>();
        }
        public List<FinalidadeBeltaroModel> DescricaoFinalidades { get; set; }
        public List<VinculoFinalidadesReshopModel> Finalidades { get; set; }
    }
}
