/*
 * Wraps a GeraContatoSmsModel and adds the contact date, description and type ids. ContatoSmsModel
 * stays null unless it is assigned.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class GravaContatoSmsModel
    {
        public GeraContatoSmsModel ContatoSmsModel { get; set; }
        public DateTime DataContato { get; set; }
        public string DescricaoContato { get; set; }
        public long TipoContato { get; set; }
        public long SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
    }
}
