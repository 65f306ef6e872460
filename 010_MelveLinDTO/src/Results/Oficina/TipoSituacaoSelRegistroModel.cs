/*
 * Same code and description pair as TipoSituacaoResult but with lowercase property names, built
 * empty or through a two-argument constructor.
 */
namespace MelveLin.DTO.Results.Oficina
{
    public class TipoSituacaoSelRegistroModel
    {
        public int situacao { get; set; }
        public string descricao { get; set; }

        public TipoSituacaoSelRegistroModel()
        {
        }

        public TipoSituacaoSelRegistroModel(
           int _situacao
           , string _descricao
           )
        {
            situacao = _situacao;
            descricao = _descricao; 
        }

    }
}
