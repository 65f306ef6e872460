/*
 * Values for storing a test entry tied to one solicitation of a work order: start date,
 * responsible user id and test plate.
 */
using System;


namespace MelveLin.DTO.Models.Oficina
{
    public class GravaTesteDeRodagemRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroOS { get; set; }
        public int NumeroSolicitacao { get; set; }
        /// <summary>
        /// Nullable, so the start date can be left out.
        /// </summary>
        public DateTime? DataInicio { get; set; }
        public int UsuarioResponsavel { get; set; }
        public string PlacaTeste { get; set; }
    }
}
