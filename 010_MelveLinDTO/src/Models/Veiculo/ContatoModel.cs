/*
 * Public fields for one contact record; TipoFrota and ContatoAgendaEntrega may be null, while the
 * other numeric fields are zero when unset.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ContatoModel
    {
        public long TipoContato;
        public long SubtipoContato;
        public int OrigemTrafego;
        public int FormaContato;
        public int Cliente;
        public long? TipoFrota;
        public long? ContatoAgendaEntrega;
        public string? TipoSistematica;
        public int UsuarioEncaminhado;
        
    }
}
