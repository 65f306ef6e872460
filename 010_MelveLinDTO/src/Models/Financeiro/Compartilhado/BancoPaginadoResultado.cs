/*
 * Bank result row whose Chave joins Banco and NroBanco with a dot, so 3 and 341 give "3.341".
 */
namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class BancoPaginadoResultado : BancoPaginadoFiltro
    {
        public string Chave
        {
            get { return $"{Banco}.{NroBanco}"; }
        }
    }
}
