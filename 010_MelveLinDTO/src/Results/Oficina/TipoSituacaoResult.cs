/*
 * Situation code and description pair, built empty or with both values through the two-argument
 * constructor.
 */
namespace MelveLin.DTO.Results.Oficina
{
    public class TipoSituacaoResult
    {
        public int Situacao { get; set; }
        public string Descricao { get; set; }

        public TipoSituacaoResult()
        {
        }

        public TipoSituacaoResult(int situacao, string descricao) 
        {
            Situacao = situacao;
            Descricao = descricao; 
        }

    }
}
