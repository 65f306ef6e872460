/*
 * Lists renegotiations for a company and branch. It reads the renegotiation rows with optional
 * filters, then for each one loads its new installments through ConsultaTitulo and the old titles
 * it paid off through FinTituloPagamentoModulo. It keeps only renegotiations that still have
 * installments after the origin and department filters. Each renegotiation costs one installment
 * query plus one ConsultaTitulo per distinct old installment, so the work grows with the number of
 * rows matched.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Results.Financeiro;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo
    {
        /// <summary>
        /// Row shape for FIN_TITULO_RENEGOCIADO; the SQL column aliases equal these property names,
        /// so columns map by name.
        /// </summary>
        private class RenegociacaoRegistro
        {
            public int Empresa { get; set; }
            public int Revenda { get; set; }
            public int Operacao { get; set; }
            public long Titulo { get; set; }
            public int Cliente { get; set; }
            public int Usuario { get; set; }
        }

        /// <summary>
        /// Renegotiations recorded in FIN_TITULO_RENEGOCIADO for the company and branch, each with the new
        /// installments (the title of the renegotiation's operation) and the old titles paid off by it
        /// (the "CR" payments whose payment title is the new one).
        /// </summary>
        public List<RenegociacaoTituloConsultaResult> BuscaRenegociacoes(RenegociacaoFinanceiraConsultaRequest Payload)
        {
            string sql = @"SELECT EMPRESA Empresa,
                                  REVENDA Revenda,
                                  OPERACAO Operacao,
                                  TITULO Titulo,
                                  CLIENTE Cliente,
                                  USUARIO Usuario
                             FROM FIN_TITULO_RENEGOCIADO
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda ";

            // Each optional filter adds its clause only when it has a value. The parameter object
            // built below always carries all five values whether or not the matching clause is
            // present.
            if (Payload.Titulo.HasValue)
            {
                sql += " AND TITULO = :Titulo ";
            }

            if (Payload.Operacao.HasValue)
            {
                sql += " AND OPERACAO = :Operacao ";
            }

            if (Payload.Cliente.HasValue)
            {
                sql += " AND CLIENTE = :Cliente ";
            }

            var renegociacoes = DbContext.ObterLista<RenegociacaoRegistro>(sql, new { Payload.Empresa, Payload.Revenda, Payload.Titulo, Payload.Operacao, Payload.Cliente });
            var tituloPagamentoModulo = new FinTituloPagamentoModulo(DbContext);
            var retorno = new List<RenegociacaoTituloConsultaResult>();

            foreach (var renegociacao in renegociacoes)
            {
                // Banco and the emission dates narrow the installment query itself, while Origem
                // and Departamento are applied afterwards, in memory, on the returned rows. A null
                // filter matches every row.
                var duplicatas = ConsultaTitulo(new ConsultaTituloRequest
                {
                    Empresa = renegociacao.Empresa,
                    Revenda = renegociacao.Revenda,
                    Titulo = renegociacao.Titulo,
                    Cliente = renegociacao.Cliente,
                    Operacao = renegociacao.Operacao,
                    Banco = Payload.Banco,
                    DataInicioEmissao = Payload.DataEmissaoInicio,
                    DataFimEmissao = Payload.DataEmissaoFim
                }, false)
                .Where(d => (!Payload.Origem.HasValue || d.Origem == Payload.Origem) && (!Payload.Departamento.HasValue || d.Departamento == Payload.Departamento))
                .ToList();

                // A renegotiation whose installments are all filtered out is left out of the
                // result entirely, old titles included.
                if (duplicatas.Count == 0)
                {
                    continue;
                }

                // Client, department, origin, bank and emission date in the result come from the
                // first installment only; the other installments' values for these fields are not
                // compared.
                var primeira = duplicatas.First();

                // Payments are grouped by the old installment's key, so an installment paid in
                // several parts is looked up once. Lookups that return nothing are dropped, and a
                // null ValorTitulo counts as 0.
                var titulosAntigos = tituloPagamentoModulo.ObterListaFinTituloPagamentosRenegociados(renegociacao.Empresa, null, renegociacao.Revenda, renegociacao.Operacao, renegociacao.Titulo)
                    .GroupBy(p => new { p.Empresa, p.Revenda, p.Titulo, p.Duplicata, p.Cliente, p.Tipo })
                    .Select(p => ConsultaTitulo(new ConsultaTituloRequest
                    {
                        Empresa = p.Key.Empresa,
                        Revenda = p.Key.Revenda,
                        Titulo = p.Key.Titulo,
                        Duplicata = p.Key.Duplicata,
                        Cliente = p.Key.Cliente,
                        Tipo = p.Key.Tipo
                    }, false).FirstOrDefault())
                    .Where(t => t != null)
                    .Select(t => new RenegociacaoAntigoTituloResult
                    {
                        Empresa = t.Empresa,
                        Revenda = t.Revenda,
                        Titulo = t.Titulo,
                        Duplicata = t.Duplicata,
                        Status = t.Status,
                        DataVencimento = t.DataVencimento,
                        DataEmissao = t.DataEmissao,
                        Valor = (decimal)(t.ValorTitulo ?? 0)
                    })
                    .ToList();

                // Valor sums every installment that passed the filters, with null treated as 0;
                // for example 100.00, null and 50.00 give 150.00. Each installment also keeps its
                // own value, due date and status.
                retorno.Add(new RenegociacaoTituloConsultaResult
                {
                    Empresa = renegociacao.Empresa,
                    Revenda = renegociacao.Revenda,
                    Usuario = renegociacao.Usuario.ToString(),
                    Titulo = renegociacao.Titulo,
                    Cliente = primeira.NomeCliente,
                    Departamento = primeira.DescricaoDepartamento,
                    Origem = primeira.OrigemDepartamento,
                    Valor = duplicatas.Sum(d => (decimal)(d.ValorTitulo ?? 0)),
                    Banco = primeira.DescricaoBanco,
                    Operacao = renegociacao.Operacao,
                    DataEmissao = primeira.DataEmissao,
                    Duplicatas = duplicatas.Select(d => new RenegociacaoNovoTituloDuplicataResult
                    {
                        Duplicata = d.Duplicata,
                        Valor = (decimal)(d.ValorTitulo ?? 0),
                        DataVencimento = d.DataVencimento,
                        Status = d.Status
                    }).ToList(),
                    TituloAntigo = titulosAntigos
                });
            }

            return retorno;
        }
    }
}
