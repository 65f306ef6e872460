/*
 * Answers whether a product is licensed for a company by loading its CNPJ, name, key and branch
 * count and running them through ChaveMelveLinModulo.ChaveValida. The outcome comes back as a
 * BusBaseResponse holding a code and a message naming the product and company.
 */
using System;
using MelveLin.Infra.Modulos;

namespace MelveLin.Seguranca.Modulo;

public class ConsultaChaveModulo : BaseModulo
{
    public BusBaseResponse ChaveProdutoValida(int empresa, string produto)
    {
        var mChave = new ChaveMelveLinModulo();

        const string sql = @"select GER.CNPJ as Cnpj, 
                                        COALESCE(GER.NOME_FANTASIA, GER.RAZAO_SOCIAL) NomeEmpresa, 
                                        GEM.CHAVE_LIBERACAO as Chave, 
                                        GEM.NUMERO_FILIAIS AS NumeroLicenca 
                                        from GER_EMPRESA GEM 
                                        inner join GER_REVENDA GER on (GEM.EMPRESA = GER.EMPRESA) 
                                        where GER.EMPRESA = :empresa 
                                        and GER.REVENDA = 1";
            
        // The :empresa parameter is bound from the anonymous object, not formatted into the SQL
        // text.
        var response = this.DbContext.Obter<DadosChave>(sql, new { empresa });

        // ChaveValida rejects a CNPJ longer than 8 characters, so only the root is passed. A CNPJ
        // shorter than 8 characters makes Substring throw here.
        response.Cnpj = response.Cnpj.Substring(0, 8);
            
        // An invalid or expired key throws UnauthorizedAccessException from ChaveValida, which is
        // not caught here, so no "412" response is built in that case.
        var validaChave = mChave.ChaveValida(response.Cnpj,
                response.Chave, 
                DateTime.Now, 
                response.NumeroLicenca);

        return validaChave.Produtos.Contains(produto)
            ? new BusBaseResponse
            {
                ErrorCode = "200Ok",
                ErrorMessage = $"Produto {produto} está licenciado para a Empresa {response.NomeEmpresa}"
            }
            : new BusBaseResponse
            {
                ErrorCode = "412",
                ErrorMessage = $"Produto {produto} não está licenciado para a Empresa {response.NomeEmpresa}"
            };
    }

    private class DadosChave
    {
        public string Cnpj { get; set; }
        public string Chave { get; set; }
        public string NomeEmpresa { get; set; }
        public int NumeroLicenca { get; set; }

    }
}
