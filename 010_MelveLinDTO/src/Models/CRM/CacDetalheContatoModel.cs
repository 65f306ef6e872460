/*
 * Every number here is non-nullable, so an absent code reads as 0. In CacDadosContatoModel the
 * same codes are int? and can be null.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacDetalheContatoModel
    {
        public int Cliente { get; set; }
        public int UsuarioAbriu { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int OrigemTrafego { get; set; }
        public int FormaContato { get; set; }
        public long Contato { get; set; }
        public int Departamento { get; set; }
        /// <summary>
        /// TipoContato and SubtipoContato are long here, while CacDadosContatoModel uses int? for
        /// them.
        /// </summary>
        public long TipoContato { get; set; }
        public long SubtipoContato { get; set; }
        public int UsuarioEncaminhado { get; set; }
        public string Origem { get; set; }
        public string Situacao { get; set; }
        public string TipoTransacao { get; set; }
        public string AtivoPassivo { get; set; }
        public string TipoAtendimento { get; set; }
        public string TipoTrafego { get; set; }
    }
}
