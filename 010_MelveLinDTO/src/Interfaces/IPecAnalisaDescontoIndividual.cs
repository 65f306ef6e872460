/*
 * Checks a per-item discount for a user and a client, taking the percentage as a double but prices
 * as decimals, and returns an int.
 */
namespace MelveLin.DTO.Interfaces
{
    public interface IPecAnalisaDescontoIndividual
    {
        int AnalisaDescontoIndividual(int Empresa, int Revenda, int Usuario, int Departamento, int ItemEstoque, double PercentualDesconto, decimal ValorPeca, bool VerificaPermissaoItem, int CodigoCliente, int Politica, string OrigemContato, decimal dPrecoPublicoAtual = 0);
    }
}
