/*
 * Runs the used-vehicle side of the Renave stock workflow. It reads vehicle, invoice and customer
 * rows with hand-built SQL, then sends entry, exit, transfer, cancellation, document and
 * eligibility requests, and writes the results back to local tables. Most operations first call
 * VerificaSeEstadoESaoPaulo, then either post a flat JSON body through RequestDataStock or send a
 * nested body through RequestRenave with the certificate from CarregarCertificado. After a remote
 * call returns, local state is updated in a set order: ID_RENAVE on OFI_FICHA_SEGUIMENTO, then the
 * report situation, the approval record and the stored invoice keys. Every helper module lives in
 * a readonly field created with the instance.
 */
namespace MelveLin.Veiculo.Modulo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AspNetCore.Reporting;
    using Dapper;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.ExceptionManager;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Utils.Enums;
    using MelveLin.Utils.Extensions;
    using Microsoft.AspNetCore.Http;
    using Newtonsoft.Json;
    using RestSharp;

    public class RenaveUsadoModulo : BaseModulo
    {
        /// <summary>
        /// Nearly every method depends on this single instance. It makes the HTTP calls to both
        /// services, loads the certificate, formats CPF, CNPJ and CEP, looks up customers and
        /// municipalities, and writes the billing control rows. A change to any of those helpers
        /// reaches almost every operation in this class.
        /// </summary>
        private readonly RenaveModulo _renaveModulo = new RenaveModulo();
        /// <summary>
        /// Used only by RealizarAutorizacaoDeTranferencia. There it checks the buyer CNPJ against
        /// the invoice key before any approval check or remote request runs.
        /// </summary>
        private readonly FatMovimentoCapaModulo _renaveMovimentoCapa = new FatMovimentoCapaModulo();
        /// <summary>
        /// Holds the local report for each plate. Entries are written with GravarEntrada, numeric
        /// situation codes are set with AtualizaSituacao, and the ATPV send date is set with
        /// AtualizaEnvioATPV. Some operations also read it through VerificaSeExisteCadastro to
        /// decide whether a record must be created first.
        /// </summary>
        private readonly RenaveRelatorioModulo _renaveRelatorioModulo = new RenaveRelatorioModulo();
        /// <summary>
        /// Supplies dealer data keyed by empresa and revenda: the CNPJ placed in every São Paulo
        /// request body, the brand, the Renave directory, the full revenda record and the reverse
        /// lookup of empresa/revenda by CNPJ used in branch transfers.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        /// <summary>
        /// Stores invoice keys per plate with an operation code (EE, EF, SF, A or EC) and a status.
        /// It also supplies the pending list that EnviaChaveDaNotaTransferencia walks and marks as
        /// sent or failed.
        /// </summary>
        private readonly VeiRenaveNotasModulo veiRenaveNotas = new VeiRenaveNotasModulo();
        /// <summary>
        /// Holds the approval records per plate. Exits and authorizations check them before
        /// anything is sent, AtualizaSaidaRenave flags them with 'S' or 'N', and the cancellation
        /// flows delete them.
        /// </summary>
        private readonly VeiRenaveAprovacaoModulo renaveProcessoAprovacao = new VeiRenaveAprovacaoModulo();
        /// <summary>
        /// Used only in ObterInformacoesSaidaEstoque, to turn the buyer CEP into the municipality
        /// code placed on the result.
        /// </summary>
        private readonly FatCepModulo fatCepModulo = new FatCepModulo();

        /// <summary>
        /// Metodo utilizado para iniciar a pesquisa no estoque.
        /// </summary>
        /// <param name="placa">Placa para pesquisa.</param>
        /// <returns>Montar a pesquisa do estoque</returns>
        public DTO.Models.Veiculo.PesquisaEstoqueUsado IniciaPesquisaEstoque(string placa)
        {
            DTO.Models.Veiculo.PesquisaEstoqueUsado pesquisaEstoque;
            // A null plate leaves Placa unset, so ConsultaEstoque lists every confirmed stock
            // item; GravacaoCRLV relies on this to walk the whole stock. An empty string is not
            // null, so it takes the first branch and is sent as an empty plate filter.
            if (placa != null)
            {
                pesquisaEstoque = new DTO.Models.Veiculo.PesquisaEstoqueUsado
                {
                    Placa = placa,
                    EstadoEstoque = "CONFIRMADO",
                };
            }
            else
            {
                pesquisaEstoque = new DTO.Models.Veiculo.PesquisaEstoqueUsado
                {
                    EstadoEstoque = "CONFIRMADO",
                };
            }

            return pesquisaEstoque;
        }

        /// <summary>
        /// Metodo utilizado para ObterCpfOperador.
        /// </summary>
        /// <param name="usuario">usuario.</param>
        /// <returns>Montar a pesquisa do operador</returns>
        public DTO.Models.Veiculo.InformacoesUsuario ObterCpfOperador(int usuario)
        {
            // Pass-through so callers reach the operator CPF lookup through this module. The query
            // itself is in RenaveModulo.
            return this._renaveModulo.CpfOperador(usuario);
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesVeiculoParaSaida.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="pesquisaSaida">pesquisaSaida.</param>
        /// <returns>Buscar informações para a saida</returns>
        public IList<DTO.Models.Veiculo.InformacoesVeiculoUsado> ObterInformacoesVeiculoParaSaida(int empresa, int revenda, DTO.Models.Veiculo.InformacoesParaPesquisa pesquisaSaida)
        {
            string leftOuterJoin;
            string condicao;
            string condicaoTres;
            // The plate predicate is bound as :placa, not spliced into the text. Without a plate,
            // condicao is null and the interpolation inserts nothing, so the base WHERE clause
            // ends at the status test.
            if (pesquisaSaida != null && !string.IsNullOrEmpty(pesquisaSaida.Placa))
            {
                condicao = $" AND OFS.PLACA = :placa";
            }
            else
            {
                condicao = null;
            }

            // Base query for vehicles already in Renave stock (ID_RENAVE set) that have a sale
            // invoice with STATUS 'F'. The invoice is matched through the six NFSAIDA key columns
            // of VEI_VEICULO. The WHERE clause tests FMC and OFS columns, so rows with no matching
            // invoice or ficha drop out even though those tables are left-joined. Valor is the
            // invoice total minus its discount: a total of 50000 with a discount of 1500 gives
            // 48500.
            leftOuterJoin = $"SELECT \n                             OFS.PLACA AS Placa,\n                             OFS.RENAVAM AS Renavam,\n                             OFS.NRO_CRV AS NumeroCrv,\n                             OFS.COD_SEG_CRV AS CodSegCrv,\n                             OFS.TIPO_CRV AS TipoCrv,\n                             OFS.KM_ATUAL AS QuilometragemHodometro,\n                             OFS.DTA_ATUALIZACAO_KM AS DataHoraMedHodometro,\n                             VV.DTA_VENDA AS DataVenda,\n                             VV.VEICULO AS Veiculo,\n                             OFS.ID_RENAVE AS IdRenave,\n                             VM.DES_MODELO AS Modelo,\n                             FMC.NFE_CHAVE_ACESSO ChaveNotaFiscal,\n                             (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) AS Valor,\n                             FMC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,\n                             FMC.SERIE_NOTA_FISCAL AS Serie,\n                             FMC.CLIENTE AS Cliente\n                         FROM VEI_VEICULO VV\n                             LEFT JOIN\n                     \t    FAT_MOVIMENTO_CAPA FMC \n                         ON \n                     \t   (FMC.EMPRESA = VV.EMPRESA_NFSAIDA \n                         AND \n                             FMC.REVENDA = VV.REVENDA_NFSAIDA\n                         AND\n                     \t    FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA\n                     \tAND\n                             FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA\n                         AND\n                     \t    FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA\n                     \tAND \n                     \t\tFMC.CONTADOR = VV.CONTADOR_NFSAIDA)\n                     \tLEFT JOIN\n                     \t\tFAT_PESSOA_FISICA PF \n                     \tON (FMC.CLIENTE = PF.CLIENTE)\n                     \tLEFT JOIN\n                     \t\tFAT_PESSOA_JURIDICA PJ \n                     \tON (FMC.CLIENTE = PJ.CLIENTE)\n                         LEFT JOIN\n                           VEI_MODELO VM \n                          ON \n                           (VM.EMPRESA = VV.EMPRESA \n                          AND \n                           VM.MODELO = VV.MODELO)  \n                          LEFT JOIN\n                           OFI_FICHA_SEGUIMENTO OFS \n                          ON \n                           (OFS.CHASSI = VV.CHASSI)   \t\n                          WHERE \n                              VV.NOVO_USADO = 'U'\n                           AND\n                              OFS.ID_RENAVE IS NOT NULL\n                           AND \n                              FMC.STATUS = 'F'{condicao}";

            if (pesquisaSaida != null)
            {
                // The sale-date range is added only when both ends are present; a lone start or
                // end date is ignored. CNPUtils.DataHoraPSql renders both values as literals for
                // the current database. The start date goes through PrimeiraHora and the end date
                // through UltimaHora first.
                if (pesquisaSaida.DataInicial.HasValue && pesquisaSaida.DataFinal.HasValue)
                {
                    condicaoTres = $" AND\n                             VV.DTA_VENDA\n                         BETWEEN\n                               {CNPUtils.DataHoraPSql(pesquisaSaida.DataInicial.Value.PrimeiraHora(), Conexao.BancoDados())}\n                          AND\n                               {CNPUtils.DataHoraPSql(pesquisaSaida.DataFinal.Value.UltimaHora(), Conexao.BancoDados())}";
                    leftOuterJoin += condicaoTres;
                }
            }

            if (pesquisaSaida != null)
            {
                // The invoice pair is skipped only when Serie is empty and Nota is 0 or null. Any
                // other combination appends both predicates with whatever :nota and :serie hold.
                // For example, Serie "" with Nota 0 is skipped, while Serie "1" with Nota 0 adds
                // both predicates and binds nota as 0.
                if (!(string.IsNullOrEmpty(pesquisaSaida.Serie) && (pesquisaSaida.Nota == 0 || pesquisaSaida.Nota == null)))
                {
                    leftOuterJoin += $" AND \n                              FMC.NUMERO_NOTA_FISCAL = :nota  \n                            AND \n                              FMC.SERIE_NOTA_FISCAL = :serie";
                }
            }

            // The company and branch filters and the ordering are appended last so they follow
            // every optional predicate. Newest invoice date first matters for the early break in
            // the loop below.
            leftOuterJoin += $" AND \n                             FMC.EMPRESA = :empresa \n                           AND\n                             FMC.REVENDA = :revenda\n                       ORDER BY \n                            FMC.DTA_ENTRADA_SAIDA DESC";

            var informacoesVeiculoUsado = new List<DTO.Models.Veiculo.InformacoesVeiculoUsado>();
            string placa = null;
            DTO.Models.Veiculo.PesquisaEstoqueUsado pesquisaEstoque;
            // The remote stock filter mirrors IniciaPesquisaEstoque: confirmed items only,
            // narrowed to the plate when a search object exists. Without one, placa stays null; no
            // predicate refers to :placa then, so the parameter goes unused by the SQL.
            if (pesquisaSaida != null)
            {
                placa = pesquisaSaida.Placa;
                pesquisaEstoque = new DTO.Models.Veiculo.PesquisaEstoqueUsado
                {
                    Placa = pesquisaSaida.Placa,
                    EstadoEstoque = "CONFIRMADO",
                };
            }
            else
            {
                pesquisaEstoque = new DTO.Models.Veiculo.PesquisaEstoqueUsado
                {
                    EstadoEstoque = "CONFIRMADO",
                };
            }

            // nota and serie are read with ?., so a null search object binds nulls. They only take
            // part when the invoice predicates were appended above.
            IList<DTO.Models.Veiculo.InformacoesVeiculoUsado> informacoes = this.DbContext.ObterLista<DTO.Models.Veiculo.InformacoesVeiculoUsado>(leftOuterJoin, new { empresa, revenda, placa, nota = pesquisaSaida?.Nota, serie = pesquisaSaida?.Serie });
            // The second source is the Renave stock as returned by ConsultaEstoque. A database row
            // is kept only if its plate also appears in this confirmed list, so a vehicle whose
            // remote stock is not CONFIRMADO drops out even though its local ID_RENAVE is set.
            List<DTO.Models.Veiculo.MostrarEstoque> consulta = this.ConsultaEstoque(empresa, revenda, pesquisaEstoque);
            foreach (var item in informacoes)
            {
                // Plates are compared with plain string equality, so case and spacing must match
                // the remote result exactly.
                if (consulta.Any(e => e.Placa == item.Placa))
                {
                    if (!string.IsNullOrEmpty(item.NumeroCrv))
                    {
                        // The fields are left-padded with zeros to fixed widths: CRV number 12,
                        // Renavam 11 and security code 11. A stored Renavam 123456789 becomes
                        // 00123456789. Values already at or beyond the width are unchanged, and
                        // empty or null values are skipped.
                        item.NumeroCrv = item.NumeroCrv.PadLeft(12, '0');
                    }

                    if (!string.IsNullOrEmpty(item.Renavam))
                    {
                        item.Renavam = item.Renavam.PadLeft(11, '0');
                    }

                    if (!string.IsNullOrEmpty(item.CodSegCrv))
                    {
                        item.CodSegCrv = item.CodSegCrv.PadLeft(11, '0');
                    }
                    
                    informacoesVeiculoUsado.Add(item);
                    // When the caller searched by plate, only the first matching row is kept. Rows
                    // arrive newest invoice first, so that row is the latest sale of the vehicle.
                    // Without a plate, every matching row is returned.
                    if(pesquisaSaida != null && !string.IsNullOrEmpty(pesquisaSaida.Placa))
                    {
                        break;
                    }
                }
            }

            return informacoesVeiculoUsado;
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesVeiculoParaEntrada.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="pesquisaEntrada">pesquisaEntrada.</param>
        /// <returns>Buscar informações para a entrada</returns>
        public IList<DTO.Models.Veiculo.InformacoesVeiculoUsado> ObterInformacoesVeiculoParaEntradaPedente(int empresa, int revenda, DTO.Models.Veiculo.InformacoesParaPesquisa pesquisaEntrada)
        {
            string consultaEntrada;
            string condicao;
            string condicaoDois;
            // Lists pending entries: used vehicles with SITUACAO EP or ES, no ID_RENAVE yet, and
            // an entry invoice with STATUS 'F', matched through the six NFENTRADA columns. Here
            // the company and branch filter is on the ficha (OFS), not on the invoice as in the
            // exit search.
            consultaEntrada = $"SELECT \n                                OFS.PLACA AS Placa,\n                                VV.VEICULO AS Veiculo,\n                                OFS.RENAVAM AS Renavam,\n                                OFS.NRO_CRV AS NumeroCrv,\n                                OFS.COD_SEG_CRV AS CodSegCrv,\n                                OFS.TIPO_CRV AS TipoCrv,\n                                OFS.KM_ATUAL AS QuilometragemHodometro,\n                                OFS.DTA_ATUALIZACAO_KM AS DataHoraMedHodometro,\n                                VV.DTA_VENDA AS DataVenda,\n                                OFS.ID_RENAVE AS IdRenave,\n                                VM.DES_MODELO AS Modelo,\n                                FMC.NFE_CHAVE_ACESSO ChaveNotaFiscal,\n                                (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) AS Valor,\n                                 FMC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal,\n                                 FMC.CLIENTE AS Cliente,\n                                 FMC.SERIE_NOTA_FISCAL AS Serie\n                            FROM VEI_VEICULO VV LEFT JOIN\n                                     FAT_MOVIMENTO_CAPA FMC \n                                 ON \n                                    (FMC.EMPRESA = VV.EMPRESA_NFENTRADA \n                                 AND \n                                     FMC.REVENDA = VV.REVENDA_NFENTRADA\n                                 AND\n                                     FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA\n                                 AND\n                                     FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_NFENTRADA\n                                 AND\n                                     FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFENTRADA \n                                 AND\n                                     FMC.CONTADOR = VV.CONTADOR_NFENTRADA) LEFT JOIN\n                                   VEI_MODELO VM \n                                  ON \n                                   (VM.EMPRESA = VV.EMPRESA \n                                  AND \n                                   VM.MODELO = VV.MODELO)  \n                                  LEFT JOIN\n                                   OFI_FICHA_SEGUIMENTO OFS \n                                  ON \n                                   (OFS.CHASSI = VV.CHASSI)\n                                  WHERE \n                                      VV.NOVO_USADO = 'U'\n                                   AND\n                                   \t  (VV.SITUACAO = 'EP' OR VV.SITUACAO = 'ES') \n                                   AND \n                                       OFS.EMPRESA = :empresa\n                                   AND\n                                       OFS.REVENDA = :revenda \n                                   AND\n                                      OFS.ID_RENAVE IS NULL\n                                   AND \n                                      FMC.STATUS = 'F'";
            // pesquisaEntrada is read without a null check, so unlike the exit search this method
            // needs a search object. The plate predicate is added only for a non-empty plate.
            if (!string.IsNullOrEmpty(pesquisaEntrada.Placa))
            {
                consultaEntrada += $" AND OFS.PLACA = :placa";
            }

            // The range on VV.DTA_ENTRADA applies only when both dates are present.
            // Convert.ToDateTime unwraps the nullable values before PrimeiraHora and UltimaHora
            // are applied.
            if (pesquisaEntrada.DataInicial.HasValue )
            {
                if (pesquisaEntrada.DataFinal.HasValue)
                {
                    condicaoDois = $" AND\n                             VV.DTA_ENTRADA\n                         BETWEEN\n                               {CNPUtils.DataHoraPSql(Convert.ToDateTime(pesquisaEntrada.DataInicial).PrimeiraHora(), Conexao.BancoDados())}\n                          AND\n                               {CNPUtils.DataHoraPSql(Convert.ToDateTime(pesquisaEntrada.DataFinal).UltimaHora(), Conexao.BancoDados())}";
                    consultaEntrada += condicaoDois;
                }
            }
            
            // Same rule as the exit search: skipped only when Serie is empty and Nota is 0 or
            // null; otherwise both invoice predicates are added.
            if (!(string.IsNullOrEmpty(pesquisaEntrada.Serie) && (pesquisaEntrada.Nota == 0 || pesquisaEntrada.Nota == null)))
            {
                consultaEntrada += $" AND \n                              FMC.NUMERO_NOTA_FISCAL = :nota  \n                            AND \n                              FMC.SERIE_NOTA_FISCAL = :serie ";
            }

            // The ?? throw fires only if ObterLista yields null; an empty list goes back to the
            // caller without the 412 error. No remote stock check is made here, unlike
            // ObterInformacoesVeiculoParaSaida.
            return this.DbContext.ObterLista<DTO.Models.Veiculo.InformacoesVeiculoUsado>(consultaEntrada, new { empresa, revenda, placa = pesquisaEntrada.Placa, nota = pesquisaEntrada.Nota, serie = pesquisaEntrada.Serie }) ?? throw new BeltaroException("Nenhum veículo encontrado.", null, 412);
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesVeiculo.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="tipo">tipo.</param>
        /// <param name="msgErro">msgErro.</param>
        /// <param name="veiculo">veiculo.</param>
        /// <returns>Buscar informações do veiculo</returns>
        public DTO.Models.Veiculo.InformacoesVeiculoUsado ObterInformacoesVeiculo(int empresa, int revenda, string placa, char? tipo, string msgErro, string veiculo = null)
        {
            string informacoesLeftOuterJoin;
            // For exit lookups, the CRLV and security code are refreshed before the query runs.
            // CodigoDeSeguranca can rewrite NRO_CRV and COD_SEG_CRV on the ficha, and running it
            // first lets the SELECT below read the updated values.
            if (tipo == 'S')
            {
                this.GravacaoCRLV(empresa, revenda, placa);
            }

            // These columns are selected for every tipo. The invoice columns and the FMC join are
            // added only for 'E' and 'S'.
            informacoesLeftOuterJoin = $"SELECT \n                                OFS.PLACA AS Placa,\n                                OFS.CHASSI AS Chassi,\n                                OFS.RENAVAM AS Renavam,\n                                OFS.NRO_CRV AS NumeroCrv,\n                                OFS.COD_SEG_CRV AS CodSegCrv,\n                                OFS.TIPO_CRV AS TipoCrv,\n                                OFS.KM_ATUAL AS QuilometragemHodometro,\n                                OFS.DTA_ATUALIZACAO_KM AS DataHoraMedHodometro,\n                                OFS.ID_RENAVE AS IdRenave,\n                                OFS.ANO_FABRICACAO AS AnoFabricacao,\n                                VV.VEICULO AS Veiculo,\n                                OFS.ANO_MODELO AS AnoModelo,\n                                VM.DES_MODELO AS Modelo ";

            // Entry lookups select the entry date and the invoice number and series;
            // RelatorioEspelhoDemostrativo depends on these. Exit lookups use DTA_VENDA as Data
            // and select neither number nor series.
            if (tipo == 'E')
            {
                informacoesLeftOuterJoin += $", FMC.CLIENTE AS Cliente,\n                            FMC.DTA_ENTRADA_SAIDA AS DataEntradaSaida,\n                            FMC.NFE_CHAVE_ACESSO ChaveNotaFiscal,\n                            VV.DTA_ENTRADA AS Data,\n                            FMC.NUMERO_NOTA_FISCAL AS NotaFiscal,\n                             FMC.SERIE_NOTA_FISCAL AS Serie,\n                            (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) Valor";
            }

            if (tipo == 'S')
            {
                informacoesLeftOuterJoin += $", FMC.CLIENTE AS Cliente,\n                            FMC.DTA_ENTRADA_SAIDA AS DataEntradaSaida,\n                            FMC.NFE_CHAVE_ACESSO ChaveNotaFiscal,\n                            VV.DTA_VENDA AS Data,\n                             (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) Valor";
            }

            // For any tipo other than 'E' or 'S', no FMC join is added. ConsultarAptidao passes a
            // space, for example. The query then reads only vehicle, model and ficha data, and
            // Cliente, Valor and the invoice key stay unset.
            informacoesLeftOuterJoin += " FROM VEI_VEICULO VV ";

            if (tipo == 'E')
            {
                informacoesLeftOuterJoin += $"LEFT JOIN\n                             FAT_MOVIMENTO_CAPA FMC \n                         ON \n                            (FMC.EMPRESA = VV.EMPRESA_NFENTRADA \n                         AND \n                             FMC.REVENDA = VV.REVENDA_NFENTRADA\n                         AND\n                             FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFENTRADA\n                         AND\n                             FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_NFENTRADA\n                         AND\n                             FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFENTRADA \n                         AND\n                             FMC.CONTADOR = VV.CONTADOR_NFENTRADA) ";
            }

            if (tipo == 'S')
            {
                informacoesLeftOuterJoin += $"LEFT JOIN\n                     \t    FAT_MOVIMENTO_CAPA FMC \n                         ON \n                     \t   (FMC.EMPRESA = VV.EMPRESA_NFSAIDA \n                         AND \n                             FMC.REVENDA = VV.REVENDA_NFSAIDA\n                         AND\n                     \t    FMC.NUMERO_NOTA_FISCAL = VV.NUMERO_NOTA_NFSAIDA\n                     \tAND\n                             FMC.SERIE_NOTA_FISCAL = VV.SERIE_NOTA_FISCAL_NFSAIDA\n                         AND\n                     \t    FMC.TIPO_TRANSACAO = VV.TIPO_TRANSACAO_NFSAIDA\n                     \tAND \n                     \t\tFMC.CONTADOR = VV.CONTADOR_NFSAIDA) ";
            }

            // A row matches on the current plate or on PLACA_ANTERIOR, so a vehicle whose plate
            // AtualizarPlaca has rewritten is still found by its old plate. The ficha's company
            // and branch must match the caller's.
            informacoesLeftOuterJoin += $"LEFT JOIN\n                            VEI_MODELO VM \n                          ON \n                            (VM.EMPRESA = VV.EMPRESA \n                          AND \n                            VM.MODELO = VV.MODELO)  \n                          LEFT JOIN\n                            OFI_FICHA_SEGUIMENTO OFS \n                          ON \n                            (OFS.CHASSI = VV.CHASSI)\n                          WHERE \n                            ((OFS.PLACA = :placa) \n                          OR \n                            (OFS.PLACA_ANTERIOR = :placa))\n                          AND\n                             VV.NOVO_USADO = 'U'\n                          AND \n                             OFS.EMPRESA = :empresa\n                          AND\n                             OFS.REVENDA = :revenda";
            // An optional vehicle code narrows the match to a single VEI_VEICULO row when several
            // share the plate history.
            if (!string.IsNullOrEmpty(veiculo))
            {
                informacoesLeftOuterJoin += $" AND VV.VEICULO = :veiculo";
            }

            // The status filter and the ordering reference FMC, so they are appended only when FMC
            // was joined; for any other tipo the clause would name an alias that is not in the
            // query.
            if (tipo is 'E' or 'S')
            {
                informacoesLeftOuterJoin += $" AND \n                            FMC.STATUS = 'F'\n                          ORDER BY \n                            FMC.DTA_ENTRADA_SAIDA DESC";
            }

            // Obter maps a single row into the model. veiculo is bound even when its predicate was
            // not added; the SQL then simply does not use it.
            DTO.Models.Veiculo.InformacoesVeiculoUsado estoque = this.DbContext.Obter<DTO.Models.Veiculo.InformacoesVeiculoUsado>(informacoesLeftOuterJoin, new { placa, empresa, revenda, veiculo });
            if (estoque != null)
            {
                // If the report module holds a record with code 3 for this plate, Placa is set to
                // the plate that was asked for. This replaces the stored value when the row
                // matched through PLACA_ANTERIOR.
                if (this._renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, 3, null, placa))
                {
                    estoque.Placa = placa;
                }

                // Same zero padding as the list queries: CRV number to 12 digits, Renavam and
                // security code to 11.
                if (!string.IsNullOrEmpty(estoque.NumeroCrv))
                {
                    estoque.NumeroCrv = estoque.NumeroCrv.PadLeft(12, '0');
                }

                if (!string.IsNullOrEmpty(estoque.Renavam))
                {
                    estoque.Renavam = estoque.Renavam.PadLeft(11, '0');
                }

                if (!string.IsNullOrEmpty(estoque.CodSegCrv))
                {
                    estoque.CodSegCrv = estoque.CodSegCrv.PadLeft(11, '0');
                }

                // Only entry lookups set the signature type, which RealizarEnvioATPV later reads
                // to choose the ATPV body. TipoCrv "VERDE" gives PROPRIO_PUNHO_ATPV_PAPEL_MOEDA;
                // any other value, null included, gives PROPRIO_PUNHO_ATPVE.
                if (tipo == 'E')
                {
                    estoque.TipoAssinatura = estoque.TipoCrv == "VERDE" ? "PROPRIO_PUNHO_ATPV_PAPEL_MOEDA" : "PROPRIO_PUNHO_ATPVE";
                }
            }

            // A missing row raises the caller's own message with status 412, so callers of this
            // method never receive null.
            return estoque ?? throw new BeltaroException(msgErro, null, 412);
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesSaidaEstoque.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="documento">documento.</param>
        /// <param name="cliente">cliente.</param>
        /// <param name="placa">placa</param>
        /// <returns>Retorna InformacoesSaidaDeEstoque</returns>
        public DTO.Models.Veiculo.InformacoesSaidaDeEstoque ObterInformacoesSaidaEstoque(int empresa, int revenda, string documento, int? cliente, string placa)
        {
            IList<DTO.Models.Veiculo.InformacoesSaidaDeEstoque> informacoesComprador = null;
            // With no document, the customer is loaded by code, so the caller must supply either
            // documento or cliente. When both are missing, cliente.Value throws.
            if (string.IsNullOrEmpty(documento))
            {
                informacoesComprador = this._renaveModulo.ObterInformacoesClientePorCodigo(cliente.Value);
                if (informacoesComprador == null)
                {
                    throw new BeltaroException($"Nenhuma informação de cliente para o código {cliente} foi encontrada");
                }
            }
            else
            {
                informacoesComprador = this._renaveModulo.ObterInformacoesClientePorDocumento(documento);
                if (informacoesComprador == null)
                {
                    throw new BeltaroException("Nenhuma informação de cliente para o documento " + documento + " foi encontrada");
                }
            }

            DTO.Models.Veiculo.InformacoesSaidaDeEstoque informacoesSaida = null;
            // Several records for one customer code mean several addresses. The plate is then
            // needed to read the exit invoice through ObterInformacoesVeiculo with 'S', which also
            // refreshes the CRLV. The customer code on that invoice is looked up again and its
            // first record is kept. A search by document that returns several records keeps the
            // first one.
            if (informacoesComprador.Count > 1 && cliente.HasValue)
            {
                if (string.IsNullOrEmpty(placa))
                {
                    throw new BeltaroException("Foi encontrado mais de um endereço, necessario informar a placa para obter o endereço informado na nota.");
                }

                var veiculo = this.ObterInformacoesVeiculo(empresa, revenda, placa, 'S', "Nenhum veiculo encontrado");
                informacoesComprador = this._renaveModulo.ObterInformacoesClientePorCodigo(veiculo.Cliente.Value);
                informacoesSaida = informacoesComprador[0];
            }
            else if (informacoesComprador.Count != 0)
            {
                informacoesSaida = informacoesComprador[0];
            }

            // Formatting runs only for a customer that was found. CPF formatting is applied first,
            // and CNPJ formatting replaces it when TipoDocumento is CNPJ.
            if (informacoesSaida != null)
            {
                informacoesSaida.Documento = this._renaveModulo.FormataCPF(informacoesSaida.Documento);
                informacoesSaida.Cep = this._renaveModulo.FormataCEP(informacoesSaida.Cep);
                // The house number is the last run of digits in the street text: "Rua 7 de
                // Setembro, 450" yields "450". A street with no digits yields an empty string.
                informacoesSaida.Numero = informacoesSaida.Logradouro.Match("(\\d+)(?!.*\\d)").Value;
                informacoesSaida.Logradouro = informacoesSaida.Logradouro.Match(@"[\w\W]+").Value;
                // Then the last group of non-word characters followed by digits is stripped from
                // the street. In "Rua 7 de Setembro, 450", the lookahead rejects " 7" because ",
                // 450" still follows it. Only ", 450" is removed, leaving "Rua 7 de Setembro".
                informacoesSaida.Logradouro = RegexExtensions.Replace(informacoesSaida.Logradouro, "(\\W+\\d+)(?!.*\\W+\\d+)", string.Empty);
                // The municipality code comes from the CEP lookup table, not from the customer
                // record, and the municipality name only has trailing whitespace trimmed.
                informacoesSaida.CodigoMunicipioVenda = this.fatCepModulo.ObterCodMunicipio(this._renaveModulo.FormataCEP(informacoesSaida.Cep));
                informacoesSaida.Municipio = informacoesSaida.Municipio.TrimEnd();
                if (informacoesSaida.TipoDocumento == "CNPJ")
                {
                    informacoesSaida.Documento = this._renaveModulo.FormataCNPJ(informacoesSaida.Documento);
                }
            }

            // This is null only when the customer query returned an empty list.
            return informacoesSaida ?? throw new BeltaroException("Cliente não encontrado.");
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesVeiculo.
        /// </summary>
        /// <param name="placa">placa.</param>
        /// <returns>Retorna InformacoesBasicasVeiculoUsado</returns>
        public DTO.Models.Veiculo.InformacoesBasicasVeiculoUsado ObterInformacoesBasicaVeiculo(string placa)
        {
            // Looks up by current or previous plate, with no company filter. It returns null when
            // nothing matches, where the other lookups throw; CodigoDeSeguranca reads the result
            // with ?. to compare CRV numbers.
            string informacoes = $"SELECT \n                                OFS.RENAVAM AS Renavam,\n                                OFS.NRO_CRV AS NumeroCrv,\n                                OFS.TIPO_CRV AS TipoCrv\n                           FROM \n                               \tOFI_FICHA_SEGUIMENTO OFS\n                           WHERE (OFS.PLACA = :placa) OR (OFS.PLACA_ANTERIOR = :placa)";
            DTO.Models.Veiculo.InformacoesBasicasVeiculoUsado informaco = this.DbContext.Obter<DTO.Models.Veiculo.InformacoesBasicasVeiculoUsado>(informacoes, new { placa });
            if (informaco != null)
            {
                if (!string.IsNullOrEmpty(informaco.NumeroCrv))
                {
                    informaco.NumeroCrv = informaco.NumeroCrv.PadLeft(12, '0');
                }

                if (!string.IsNullOrEmpty(informaco.Renavam))
                {
                    informaco.Renavam = informaco.Renavam.PadLeft(11, '0');
                }
            }

            return informaco;
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesVeiculoParaTranferenciaEstabelecimento.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="serie">serie.</param>
        /// <param name="nota">nota.</param>
        /// <returns>Retorna InformacoesVeiculoUsado</returns>
        public DTO.Models.Veiculo.InformacoesVeiculoUsado ObterInformacoesVeiculoParaTranferenciaEstabelecimento(int empresa, int revenda, string placa, string serie, int? nota)
        {
            // The inner joins keep only invoices that are a vehicle's entry invoice: the invoice
            // header joins its vehicle movement, and VEI_VEICULO must hold the same six keys in
            // its NFENTRADA columns. Only the current PLACA is matched, not PLACA_ANTERIOR. Valor
            // is the total minus the discount.
            string informacoes = $"select ofs.PLACA AS Placa,\n                             ofs.RENAVAM AS Renavam,\n                             FMCA.Cliente AS Cliente,\n                             FMCA.NUMERO_NOTA_FISCAL AS NotaFiscal,\n                             FMCA.DTA_ENTRADA_SAIDA  DataEntradaSaida,\n                             FMCA.SERIE_NOTA_FISCAL AS Serie,\n                             FMCA.NFE_CHAVE_ACESSO ChaveNotaFiscal,\n                              (FMCA.TOT_NOTA_FISCAL - FMCA.VALDESCONTO) Valor,\n                             vm.DES_MODELO AS Modelo,\n                             ofs.TIPO_CRV AS TipoCrv,\n                             ofs.COD_SEG_CRV AS CodSegCrv,\n                             ofs.NRO_CRV AS NumeroCrv,\n                             ofs.ANO_FABRICACAO AS AnoFabricacao,\n                             ofs.ANO_MODELO AS AnoModelo,\n                             ofs.ID_RENAVE AS IdRenave,\n                             ofs.KM_ATUAL QuilometragemHodometro,\n                             ofs.DTA_ATUALIZACAO_KM DataHoraMedHodometro\n                             FROM\n                             (select EMPRESA, REVENDA, CLIENTE, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, CONTADOR,\n                             TIPO_TRANSACAO, TOT_NOTA_FISCAL, VALDESCONTO, NFE_CHAVE_ACESSO, DTA_ENTRADA_SAIDA, STATUS from FAT_MOVIMENTO_CAPA) FMCA\n                             INNER JOIN FAT_MOVIMENTO_VEICULO fmv\n                             ON (FMCA.EMPRESA = FMV.EMPRESA\n                             AND FMCA.REVENDA = FMV.REVENDA\n                             AND FMCA.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL\n                             AND FMCA.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL\n                             AND FMCA.CONTADOR = FMV.CONTADOR\n                             AND FMCA.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO )\n                             INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = FMV.EMPRESA\n                             AND VV.VEICULO = FMV.VEICULO\n                             AND VV.EMPRESA_NFENTRADA = FMV.EMPRESA\n                             AND VV.REVENDA_NFENTRADA = FMV.REVENDA\n                             AND VV.NUMERO_NOTA_NFENTRADA = FMV.NUMERO_NOTA_FISCAL\n                             AND VV.SERIE_NOTA_NFENTRADA = FMV.SERIE_NOTA_FISCAL\n                             AND VV.TIPO_TRANSACAO_NFENTRADA = FMV.TIPO_TRANSACAO\n                             AND VV.CONTADOR_NFENTRADA = FMV.CONTADOR)\n                             INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = VV.EMPRESA\n                             AND VM.MODELO = VV.MODELO)\n                             INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.CHASSI = VV.CHASSI)\n                             WHERE OFS.PLACA = :placa";
            // Filtering by invoice needs both series and number. With either missing, the newest
            // invoice that matches the other conditions is used.
            if (!string.IsNullOrEmpty(serie) && nota.HasValue)
            {
                informacoes = informacoes + $" AND FMCA.NUMERO_NOTA_FISCAL = :nota  \n                           AND FMCA.SERIE_NOTA_FISCAL = :serie";
            }

            // Company, branch and STATUS 'F' close the WHERE clause, and the ordering puts the
            // newest invoice date first for Obter.
            informacoes += $" AND FMCA.EMPRESA = :empresa \n                       AND FMCA.REVENDA = :revenda\n                       AND FMCA.STATUS = 'F'\n                       ORDER BY\n                       FMCA.DTA_ENTRADA_SAIDA DESC";

            DTO.Models.Veiculo.InformacoesVeiculoUsado estoque = this.DbContext.Obter<DTO.Models.Veiculo.InformacoesVeiculoUsado>(informacoes, new { empresa, revenda, placa, nota, serie });
            if (estoque != null)
            {
                if (!string.IsNullOrEmpty(estoque.NumeroCrv))
                {
                    estoque.NumeroCrv = estoque.NumeroCrv.PadLeft(12, '0');
                }

                if (!string.IsNullOrEmpty(estoque.Renavam))
                {
                    estoque.Renavam = estoque.Renavam.PadLeft(11, '0');
                }

                if (!string.IsNullOrEmpty(estoque.CodSegCrv))
                {
                    estoque.CodSegCrv = estoque.CodSegCrv.PadLeft(11, '0');
                }

                // The buyer's CPF or CNPJ is filled from the invoice customer through a new
                // FatClienteModulo; rows without a customer leave Documento unset.
                if (estoque.Cliente.HasValue)
                {
                    estoque.Documento = new FatClienteModulo().ObterCpfCnpj(estoque.Cliente.Value);
                }
            }

            return estoque ?? throw new BeltaroException("Nenhum nota encontrada.");
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesVeiculoParaTranferenciaFilial.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="serie">serie.</param>
        /// <param name="nota">nota.</param>
        /// <returns>Retorna InformacoesVeiculoUsado</returns>
        public DTO.Models.Veiculo.InformacoesVeiculoUsado ObterInformacoesVeiculoParaTranferenciaFilial(int empresa, int revenda, string placa, string serie, int? nota)
        {
            string informacoes;
            // Starts from the ficha movements and, through an inner join, keeps only those whose
            // transaction type has TIPO 'E' and SUBTIPO_TRANSACAO 'T'. Invoice, ficha and model
            // are left-joined, but the plate filter and the STATUS filter appended below still
            // drop rows that lack them. The company filter is on the movement.
            informacoes = $"select \n                                    ofs.PLACA AS Placa,\n                                    ofs.RENAVAM AS Renavam,\n                                    FMC.CLIENTE AS Cliente,\n                                    FMC.DTA_ENTRADA_SAIDA AS DataEntradaSaida,\n                                    FMC.NUMERO_NOTA_FISCAL AS NotaFiscal,\n                                    FMC.SERIE_NOTA_FISCAL AS Serie,\n                                    FMC.NFE_CHAVE_ACESSO ChaveNotaFiscal,\n                                    (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) Valor,\n                                    vm.DES_MODELO AS Modelo,\n                                    ofs.TIPO_CRV AS TipoCrv,\n                                    ofs.COD_SEG_CRV AS CodSegCrv,\n                                    ofs.NRO_CRV AS NumeroCrv,\n                                    ofs.ANO_FABRICACAO AS AnoFabricacao,\n                                    ofs.ANO_MODELO AS AnoModelo,\n                                    ofs.ID_RENAVE AS IdRenave,\n                                    ofs.KM_ATUAL QuilometragemHodometro,\n                                    ofs.DTA_ATUALIZACAO_KM DataHoraMedHodometro\n                             from OFI_FICHA_movimento OFM\n                             left join\n                             FAT_MOVIMENTO_CAPA FMC on (FMC.EMPRESA = OFM.EMPRESA\n                             AND FMC.REVENDA = OFM.REVENDA\n                             AND FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL\n                             AND FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL\n                             AND FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO\n                             AND FMC.CONTADOR = OFM.CONTADOR)\n                             left JOIN \n                             OFI_FICHA_SEGUIMENTO ofs \n                             on ofs.CHASSI = OFM.chassi\n                             inner join \n                             FAT_TIPO_TRANSACAO FTT on (FTT.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO\n                             AND FTT.TIPO = 'E'\n                             AND FTT.SUBTIPO_TRANSACAO = 'T')\n                             LEFT JOIN\n                           VEI_MODELO VM \n                          ON \n                           (ofs.EMPRESA = VM.EMPRESA \n                          AND \n                           ofs.MODELO = VM.MODELO) \n                             WHERE \n                                  ofs.PLACA = :placa\n                             AND \n                                 OFM.EMPRESA = :empresa\n                             AND \n                                 OFM.REVENDA = :revenda";
            // Filtering by invoice needs both series and number, as in the establishment transfer
            // lookup.
            if (!string.IsNullOrEmpty(serie) && nota.HasValue)
            {
                informacoes = informacoes + $" AND \n                                      FMC.NUMERO_NOTA_FISCAL = :nota  \n                                   AND \n                                      FMC.SERIE_NOTA_FISCAL = :serie";
            }

            informacoes += $" AND\n                                 FMC.STATUS = 'F'\n                             order by\n                                 FMC.DTA_ENTRADA_SAIDA DESC";

            DTO.Models.Veiculo.InformacoesVeiculoUsado estoque = this.DbContext.Obter<DTO.Models.Veiculo.InformacoesVeiculoUsado>(informacoes, new { empresa, revenda, placa, nota, serie });
            if (estoque != null)
            {
                if (!string.IsNullOrEmpty(estoque.NumeroCrv))
                {
                    estoque.NumeroCrv = estoque.NumeroCrv.PadLeft(12, '0');
                }

                if (!string.IsNullOrEmpty(estoque.Renavam))
                {
                    estoque.Renavam = estoque.Renavam.PadLeft(11, '0');
                }

                if (!string.IsNullOrEmpty(estoque.CodSegCrv))
                {
                    estoque.CodSegCrv = estoque.CodSegCrv.PadLeft(11, '0');
                }

                if (estoque.Cliente.HasValue)
                {
                    estoque.Documento = new FatClienteModulo().ObterCpfCnpj(estoque.Cliente.Value);
                }
            }

            return estoque ?? throw new BeltaroException("Nenhum nota de transferência encontrada.");
        }

        /// <summary>
        /// Metodo utilizado para ObterInformacoesVeiculoParaAutorizacaoTranferencia.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <returns>Retorna InformacoesVeiculoUsado</returns>
        public DTO.Models.Veiculo.InformacoesVeiculoUsado ObterInformacoesVeiculoParaAutorizacaoTranferencia(int empresa, int revenda, string placa)
        {
            // The CRLV refresh runs before the query, so the ficha's CRV number and security code
            // are current when they are read below.
            this.GravacaoCRLV(empresa, revenda, placa);
            // A UNION of two selects that differ only in the transaction subtype, 'T' or 'N', both
            // with TIPO 'S'; UNION merges identical rows. The ORDER BY applies to the whole union
            // and is ascending, so the oldest invoice date comes first, unlike the DESC ordering
            // in the other lookups.
            string informacoes = $"SELECT ofs.PLACA AS Placa,\n                        FMC.CLIENTE as Cliente,\n                        FMC.NFE_CHAVE_ACESSO   ChaveNotaFiscal,\n                        FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,\n                        (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) Valor,\n                        vm.DES_MODELO          AS Modelo,\n                        ofs.RENAVAM AS Renavam,\n                        ofs.ID_RENAVE          AS IdRenave,\n                        ofs.TIPO_CRV TipoCrv,\n                        ofs.COD_SEG_CRV AS CodSegCrv,\n                        ofs.NRO_CRV AS NumeroCrv,\n                        ofs.ANO_FABRICACAO AnoFabricacao,\n                        ofs.ANO_MODELO AS AnoModelo,\n                        ofs.KM_ATUAL           QuilometragemHodometro,\n                        ofs.DTA_ATUALIZACAO_KM DataHoraMedHodometro,\n                               FMC.TIPO_TRANSACAO,\n                               FMC.DTA_ENTRADA_SAIDA AS DataEntradaSaida\n                 from OFI_FICHA_movimento OFM\n                     left join(select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,TIPO_TRANSACAO, CONTADOR, NFE_CHAVE_ACESSO, TOT_NOTA_FISCAL, DTA_ENTRADA_SAIDA, STATUS, CLIENTE, VALDESCONTO\n                     from FAT_MOVIMENTO_CAPA ) FMC\n                      on (FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = OFM.REVENDA AND\n                        FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL AND\n                        FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL AND\n                        FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND\n                        FMC.CONTADOR = OFM.CONTADOR)\n                     LEFT JOIN VEI_VEICULO VV \n                         ON (VV.EMPRESA_NFSAIDA = FMC.EMPRESA \n                         AND VV.REVENDA_NFSAIDA = FMC.REVENDA\n                         AND VV.NUMERO_NOTA_NFSAIDA = FMC.NUMERO_NOTA_FISCAL\n                     \tAND VV.SERIE_NOTA_FISCAL_NFSAIDA = FMC.SERIE_NOTA_FISCAL\n                         AND VV.TIPO_TRANSACAO_NFSAIDA = FMC.TIPO_TRANSACAO\n                     \tAND VV.CONTADOR_NFSAIDA = FMC.CONTADOR)\n                     inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,TIPO_TRANSACAO, CONTADOR FROM FAT_MOVIMENTO_VEICULO) FMV\n                     on (FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = FMV.REVENDA AND\n                        FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL AND\n                        FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL AND\n                        FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND\n                        FMC.CONTADOR = FMV.CONTADOR)\n                   left JOIN OFI_FICHA_SEGUIMENTO ofs\n                     on ofs.CHASSI = OFM.chassi\n                 inner join FAT_TIPO_TRANSACAO FTT\n                     on (FTT.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND FTT.TIPO = 'S' AND\n                        FTT.SUBTIPO_TRANSACAO = 'T')\n                   LEFT JOIN VEI_MODELO VM\n                     ON (ofs.EMPRESA = VM.EMPRESA AND ofs.MODELO = VM.MODELO)\n                 WHERE VV.NOVO_USADO = 'U'\n                    AND OFS.PLACA = :placa\n                    AND OFM.EMPRESA = :empresa\n                    AND OFM.REVENDA = :revenda\n                    AND FMC.STATUS = 'F'\n                 union\n                 select ofs.PLACA AS Placa,\n                        FMC.CLIENTE as Cliente,\n                        FMC.NFE_CHAVE_ACESSO   ChaveNotaFiscal,\n                        FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,\n                        (FMC.TOT_NOTA_FISCAL - FMC.VALDESCONTO) Valor,\n                        vm.DES_MODELO          AS Modelo,\n                        ofs.RENAVAM AS Renavam,\n                        ofs.ID_RENAVE          AS IdRenave,\n                        ofs.TIPO_CRV TipoCrv,\n                        ofs.COD_SEG_CRV AS CodSegCrv,\n                        ofs.NRO_CRV AS NumeroCrv,\n                        ofs.ANO_FABRICACAO AnoFabricacao,\n                        ofs.ANO_MODELO AS AnoModelo,\n                        ofs.KM_ATUAL           QuilometragemHodometro,\n                        ofs.DTA_ATUALIZACAO_KM DataHoraMedHodometro,\n                        FMC.TIPO_TRANSACAO,\n                        FMC.DTA_ENTRADA_SAIDA AS DataEntradaSaida\n                   from OFI_FICHA_movimento OFM\n                     left join(select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,TIPO_TRANSACAO, CONTADOR, NFE_CHAVE_ACESSO, TOT_NOTA_FISCAL, DTA_ENTRADA_SAIDA, STATUS, CLIENTE, VALDESCONTO\n                     from FAT_MOVIMENTO_CAPA ) FMC\n                      on (FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = OFM.REVENDA AND\n                        FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL AND\n                        FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL AND\n                        FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND\n                        FMC.CONTADOR = OFM.CONTADOR)\n                        LEFT JOIN VEI_VEICULO VV \n                         ON (VV.EMPRESA_NFSAIDA = FMC.EMPRESA \n                         AND VV.REVENDA_NFSAIDA = FMC.REVENDA\n                         AND VV.NUMERO_NOTA_NFSAIDA = FMC.NUMERO_NOTA_FISCAL\n                     \tAND VV.SERIE_NOTA_FISCAL_NFSAIDA = FMC.SERIE_NOTA_FISCAL\n                         AND VV.TIPO_TRANSACAO_NFSAIDA = FMC.TIPO_TRANSACAO\n                     \tAND VV.CONTADOR_NFSAIDA = FMC.CONTADOR)\n                         inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,TIPO_TRANSACAO, CONTADOR FROM FAT_MOVIMENTO_VEICULO) FMV\n                     on (FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = FMV.REVENDA AND\n                        FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL AND\n                        FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL AND\n                        FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND\n                        FMC.CONTADOR = FMV.CONTADOR)\n                   left JOIN OFI_FICHA_SEGUIMENTO ofs\n                     on ofs.CHASSI = OFM.chassi\n                 inner join FAT_TIPO_TRANSACAO FTT\n                     on (FTT.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND FTT.TIPO = 'S' AND\n                        FTT.SUBTIPO_TRANSACAO = 'N')\n                   LEFT JOIN VEI_MODELO VM\n                     ON (ofs.EMPRESA = VM.EMPRESA AND ofs.MODELO = VM.MODELO)\n                 WHERE VV.NOVO_USADO = 'U'\n                    AND OFS.PLACA = :placa\n                    AND OFM.EMPRESA = :empresa\n                    AND OFM.REVENDA = :revenda\n                    AND FMC.STATUS = 'F'\n                    ORDER BY DataEntradaSaida\n                 ";

            DTO.Models.Veiculo.InformacoesVeiculoUsado estoque = this.DbContext.Obter<DTO.Models.Veiculo.InformacoesVeiculoUsado>(informacoes, new { empresa, revenda, placa });
            if (estoque != null)
            {
                if (!string.IsNullOrEmpty(estoque.NumeroCrv))
                {
                    estoque.NumeroCrv = estoque.NumeroCrv.PadLeft(12, '0');
                }

                if (!string.IsNullOrEmpty(estoque.Renavam))
                {
                    estoque.Renavam = estoque.Renavam.PadLeft(11, '0');
                }

                if (!string.IsNullOrEmpty(estoque.CodSegCrv))
                {
                    estoque.CodSegCrv = estoque.CodSegCrv.PadLeft(11, '0');
                }

                if (estoque.Cliente.HasValue)
                {
                    estoque.Documento = new FatClienteModulo().ObterCpfCnpj(estoque.Cliente.Value);
                }
            }

            return estoque ?? throw new BeltaroException("Nenhum nota de venda encontrada.");
        }

        /// <summary>
        /// Metodo utilizado para ObterDocumentoGerado.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="tipo">tipo do documento</param>
        /// <param name="estoque">MostrarEstoque</param>
        /// <returns>Retorna InformacoesSaidaDeEstoque</returns>
        public DTO.Models.Veiculo.InformacoesDocumento ObterDocumentoGerado(int empresa, int revenda, string tipo, DTO.Models.Veiculo.MostrarEstoque estoque)
        {
            // A selected stock row is required for every document type.
            if (estoque == null)
            {
                throw new BeltaroException("Placa não foi selecionada.");
            }

            var documento = new DTO.Models.Veiculo.InformacoesDocumento();

            // Document codes: TE is the entry term, TS the exit term, ATPV the ATPV PDF, CS the
            // security code and CR the CRLV. Any other code returns an empty InformacoesDocumento
            // without a remote call.
            if (tipo == "TE")
            {
                // estoque.Id is cast to int for the Renave path. The São Paulo path uses plate and
                // CRV data instead.
                documento.ArquivoBase64 = this.TermoDeEntrada(empresa, revenda, (int)estoque.Id, estoque.Placa, estoque.NumeroCrv, estoque.Renavam, estoque.TipoCrv);
                documento.Documento = "Termo de Entrada";
            }
            else if (tipo == "TS")
            {
                documento.ArquivoBase64 = this.TermoDeSaida(empresa, revenda, (int)estoque.Id, estoque.Placa, estoque.NumeroCrv, estoque.Renavam, estoque.TipoCrv);
                documento.Documento = "Termo de Saida";
            }
            else if (tipo == "ATPV")
            {
                // An ATPV is allowed only when Estado contains FINALIZADO or SOLICITADO and no
                // exit cancellation is recorded, shown by the field reading "n/a". FINALIZADO with
                // "n/a" passes; CONFIRMADO with "n/a" throws; FINALIZADO with a cancellation
                // timestamp throws.
                if ((!estoque.Estado.Contains("FINALIZADO") && !estoque.Estado.Contains("SOLICITADO")) || !estoque.DataHoraCancelamentoSaidaEstoque.Contains("n/a"))
                {
                    throw new BeltaroException("Placa " + estoque.Placa + " selecionada deve estar com estado FINALIZADO.");
                }

                documento.ArquivoBase64 = this.ATPVPorPlaca(empresa, revenda, estoque.Placa, estoque.NumeroCrv, estoque.Renavam, estoque.TipoCrv);
                documento.Documento = "ATPV";
            }
            else if (tipo == "CS")
            {
                documento.ArquivoBase64 = this.CodigoDeSeguranca(empresa, revenda, estoque.Placa, estoque.Renavam);
                documento.Documento = "Cod. Seg";
            }
            else if (tipo == "CR")
            {
                // A CRLV already stored in OFI_RENAVE_DOCTO for the plate is returned without
                // calling either service.
                string consultarSql = $"SELECT \n                               ord.DOCUMENTO_RECEBIDO AS ArquivoBase64,\n                               ord.DESC_DOCUMENTO AS Documento\n                             FROM\n                               OFI_RENAVE_DOCTO ord \t\n                             WHERE \n                               ord.PLACA = :placa\n                          AND\n                      \t     ord.DESC_DOCUMENTO = 'CRLV'";
                var informacoes = this.DbContext.Obter<DTO.Models.Veiculo.InformacoesDocumento>(consultarSql, new { placa = estoque.Placa });

                if (informacoes == null)
                {
                    documento.Documento = "CRLV";
                    // Falls back to a remote fetch with gravar false, so this copy is not stored;
                    // GravacaoCRLV stores its copy.
                    documento.ArquivoBase64 = this.CRLV(empresa, revenda, estoque.Placa, estoque.Renavam, false, true);
                }
                else
                {
                    // The stored row replaces the whole result, and its DESC_DOCUMENTO supplies
                    // the document name.
                    documento = informacoes;
                }
            }

            return documento;
        }

        /// <summary>
        /// Metodo utilizado para verificar o tipo de cancelamento.
        /// </summary>
        /// <param name="estoque">estoque.</param>
        /// <returns>Retorna InformacoesCancelamento</returns>
        public DTO.Models.Veiculo.InformacoesCancelamento VerificaTipoDeCancelamento(DTO.Models.Veiculo.MostrarEstoque estoque, string tipo = null)
        {
            // Entry cancellation is the default, kept when no rule below matches.
            var informacoesCancelar = new DTO.Models.Veiculo.InformacoesCancelamento();
            informacoesCancelar.TipoCancelamento = "E";
            informacoesCancelar.DescCancelamento = "Entrada";
            // With no explicit tipo, the kind is inferred from the stock row. An exit motive
            // containing TRANSFERENCIA ESTABELECIMENTO gives an authorization cancel. A row whose
            // cancellation time and exit date both read "n/a" gives an exit cancel. Anything else
            // stays an entry cancel.
            if (string.IsNullOrEmpty(tipo))
            {
                if (estoque.MotivoSaida.Contains("TRANSFERENCIA ESTABELECIMENTO"))
                {
                    informacoesCancelar.TipoCancelamento = "A";
                    informacoesCancelar.DescCancelamento = "Autorização";
                }
                else if (estoque.DataHoraCancelamentoSaidaEstoque.Contains("n/a") && estoque.DataSaida.Contains("n/a"))
                {
                    informacoesCancelar.TipoCancelamento = "S";
                    informacoesCancelar.DescCancelamento = "Saida";
                }
            }
            else if (tipo.Contains("E"))
            {
                informacoesCancelar.TipoCancelamento = "E";
                informacoesCancelar.DescCancelamento = "Entrada";
            }
            else if (tipo.Contains("S"))
            {
                informacoesCancelar.TipoCancelamento = "S";
                informacoesCancelar.DescCancelamento = "Saida";
            }
            else if (tipo.Contains("A"))
            {
                informacoesCancelar.TipoCancelamento = "A";
                informacoesCancelar.DescCancelamento = "Autorização";
            }

            return informacoesCancelar;
        }

        /// <summary>
        /// Metodo utilizado verificar se foi enviada a ATPV.
        /// </summary>
        /// <param name="idRenave">id do renave.</param>
        /// <returns>Retorna mensagem</returns>
        public string VerificaSePossuiAtpvEnviada(int? idRenave)
        {
            string msg = "ATPV Ainda não enviada.";
            string consulta = $"SELECT \n\t                            DATA_ENVIO_ATPV \n                            FROM \n\t                            OFI_RENAVE_CAPA orc \n                            WHERE \n\t                            ID_RENAVE = :idRenave";
            // A null id returns the default message without querying the database.
            if (idRenave.HasValue)
            {
                DateTime? data = this.DbContext.ObterScalar<DateTime?>(consulta, new { idRenave });
                if (data.HasValue)
                {
                    // A stored send date is reported as day/month/year; a null date keeps the
                    // default message.
                    msg = "ATPV já foi enviada em " + data.Value.ToString("dd/MM/yyyy") + ".";
                }
            }

            return msg;
        }

        /// <summary>
        /// Metodo utilizado verificar se a integração da DataStock esta ativa.
        /// </summary>
        /// <param name="empresa">id do empresa.</param>
        /// <param name="revenda">id do revenda.</param>
        /// <returns>Retorna bool se a integração esta ativa</returns>
        public bool VerificaSePossuiIntegracaoDataStockEstaAtiva(int empresa, int revenda)
        {
            string consulta = $"SELECT \n                              gr.UTILIZA_INT_CTRL_STOCK\n                             FROM\n                              GER_REVENDA gr\n                             WHERE\n        \tgr.EMPRESA = :empresa\n                             AND\n                                 gr.REVENDA = :revenda";
            // Only 'S' counts as active. A null column or a missing row becomes 'N' through
            // GetValueOrDefault, which returns false.
            return this.DbContext.ObterScalar<char?>(consulta, new { empresa, revenda }).GetValueOrDefault('N') == 'S';
        }

        /// <summary>
        /// Metodo utilizado para atualizar o campo de utilizar dataStock.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        public void AtualizaUtilizaIntegracaoDataStock(int empresa, int revenda)
        {
            // Turns the integration off for the dealer. CadastrarEstabelecimentoNaDataStock calls
            // this when registration fails for any reason other than an existing record.
            string atualizaStock = $"update GER_REVENDA \n\t\t\t\t\t\t\tset UTILIZA_INT_CTRL_STOCK = 'N'\n\t\t\t\t\t\t\tWHERE EMPRESA = :empresa \n\t\t\t\t\t\t\tAND REVENDA = :revenda";
            this.DbContext.Execute(atualizaStock, new { empresa, revenda });
        }

        /// <summary>
        /// Metodo utilizado para atualizar o campo de operador e utilizar dataStock.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="operador">operador.</param>
        public void AtualizaOperadorDataStock(int empresa, int revenda, int operador)
        {
            // Saves the operator and switches the integration on in one update.
            string atualizaStock = $"update GER_REVENDA \n\t\t\t\t\t\t\tset OPERADOR_CTRL_STOCK = :operador,\n                            UTILIZA_INT_CTRL_STOCK = 'S'\n\t\t\t\t\t\t\tWHERE EMPRESA = :empresa \n\t\t\t\t\t\t\tAND REVENDA = :revenda";
            this.DbContext.Execute(atualizaStock, new { empresa, revenda, operador });
        }

        /// <summary>
        /// Metodo utilizado para verificar se o estado é sp.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <returns>Retorna bool se é sp</returns>
        public bool VerificaSeEstadoESaoPaulo(int empresa, int revenda)
        {
            // The query already filters on UF = 'SP', so the scalar is "SP" or null, and the
            // comparison turns null into false. Nearly every operation here calls this, once per
            // call, to choose between the two services.
            string consultar = $"SELECT \n\t                            gr.Uf\n                            FROM\n\t                            GER_REVENDA gr\n                            WHERE\n\t\t\t\t\t\t\t\tgr.EMPRESA = :empresa\n                            AND\n                                gr.REVENDA = :revenda\n                            AND\n                                gr.UF = 'SP'";
            return this.DbContext.ObterScalar<string>(consultar, new { empresa, revenda }) == "SP";
        }

        /// <summary>
        /// Metodo utilizado para atualizar o campo ID_RENAVE na tabela Ficha_Seguimento.
        /// </summary>
        /// <param name="idRenave">id do renave.</param>
        /// <param name="placa">placa.</param>
        /// <returns>Retorna mensagem</returns>
        public string AtualizaIdRenaveUsadoFichaSeguimento(int? idRenave, string placa)
        {
            string atualiza = $"update OFI_FICHA_SEGUIMENTO \n\t\t\t\t\t\t\tset ID_RENAVE = :idRenave\n\t\t\t\t\t\t\tWHERE PLACA = :placa";

            // Execute returns the affected row count. Zero rows give an error text; any other
            // count gives an empty string. The update matches on plate alone, so every ficha row
            // with that plate receives the id.
            if (this.DbContext.Execute(atualiza, new { idRenave, placa }) <= 0)
            {
                return "Não Foi Possivel Atualizar";
            }

            return string.Empty;
        }

        /// <summary>
        /// Metodo utilizado para APAGAR o campo ID_RENAVE na tabela Ficha_Seguimento.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        public void ApagarIdRenave(int empresa, int revenda, string placa)
        {
            // Unlike the id update, clearing the id is scoped to company, branch and plate.
            string atualiza = $"UPDATE OFI_FICHA_SEGUIMENTO\n                           SET ID_RENAVE = NULL\n                         WHERE EMPRESA = :empresa\n                           AND REVENDA = :revenda\n                           AND PLACA   = :placa";
            this.DbContext.Execute(atualiza, new { empresa, revenda, placa });
        }

        /// <summary>
        /// Metodo utilizado para atualizar o campo COD_SEG_CRV.
        /// </summary>
        /// <param name="crv">Codigo de segurança do CRV.</param>
        /// <param name="placa">Placa.</param>
        /// <returns>Retorna mensagem</returns>
        public string AtualizaCodSegCRVRenaveUsadoFichaSeguimento(string crv, string placa)
        {
            // Same contract as AtualizaIdRenaveUsadoFichaSeguimento: an empty string on success, a
            // message when no row has the plate.
            string atualiza = $"update OFI_FICHA_SEGUIMENTO \n\t\t\t\t\t\t\tset COD_SEG_CRV = :crv\n\t\t\t\t\t\t\tWHERE PLACA = :placa";

            if (this.DbContext.Execute(atualiza, new { crv, placa }) <= 0)
            {
                return "Não Foi Possivel Atualizar";
            }

            return string.Empty;
        }

        /// <summary>
        /// Metodo utilizado para atualizar o campo NRO_CRV.
        /// </summary>
        /// <param name="crv">Numero CRV.</param>
        /// <param name="placa">Placa.</param>
        /// <returns>Retorna mensagem</returns>
        public string AtualizaCodCRVRenaveUsadoFichaSeguimento(string crv, string placa)
        {
            // Writes the CRV number. CodigoDeSeguranca calls this right after the security code
            // update, with the number from the PDF response.
            string atualiza = $"update OFI_FICHA_SEGUIMENTO \n\t\t\t\t\t\t\tset NRO_CRV = :crv\n\t\t\t\t\t\t\tWHERE PLACA = :placa";

            if (this.DbContext.Execute(atualiza, new { crv, placa }) <= 0)
            {
                return "Não Foi Possivel Atualizar";
            }

            return string.Empty;
        }

        /// <summary>
        /// Metodo utilizado para verificar se habilita o botão de Detran.
        /// </summary>
        /// <param name="revenda">revenda.</param>
        /// <param name="empresa">empresa.</param>
        /// <returns>Retorna bool</returns>
        public bool HabilitaDetranNet(int revenda, int empresa)
        {
            // Only ES and SC dealers get the Detran consultation; AcessaDetranNet has a URL for
            // these two states alone.
            var estado = new GerRevendaModulo().ObterEstado(revenda, empresa, null);

            bool acesso = false;
            if (estado == "ES" || estado == "SC")
            {
                acesso = true;
            }

            return acesso;
        }

        /// <summary>
        /// Metodo utilizado para buscar a url do Detran Net.
        /// </summary>
        /// <param name="revenda">revenda.</param>
        /// <param name="empresa">empresa.</param>
        /// <param name="estoque">MostrarEstoque.</param>
        /// <returns>Retorna InformacoesDetranNet</returns>
        public DTO.Models.Veiculo.InformacoesDetranNet AcessaDetranNet(int revenda, int empresa, DTO.Models.Veiculo.MostrarEstoque estoque)
        {
            if (estoque == null)
            {
                throw new BeltaroException("Placa não foi selecionada.");
            }

            // For ES the URL is fixed. For SC, plate and Renavam are appended as query values.
            // Other states return an object with no URL.
            var estado = new GerRevendaModulo().ObterEstado(revenda, empresa, null);

            var detranNet = new DTO.Models.Veiculo.InformacoesDetranNet();
            if (estado == "ES")
            {
                detranNet.UrlDetran = "https://publicodetran.es.gov.br/ConsultaVeiculo/NovoConsultaVeiculoES.asp";
            }
            else if (estado == "SC")
            {
                detranNet.UrlDetran = "http://consultas.detrannet.sc.gov.br/servicos/consultaveiculo.asp?placa=" + estoque.Placa + "&renavam=" + estoque.Renavam;
            }

            return detranNet;
        }


        /// <summary>
        /// Metodo utilizado para verificar se a placa tem final do novo modelo.
        /// </summary>
        /// <param name="placa">placa.</param>
        /// <returns>Retorna placa ou placa tratada</returns>
        public string ConsultarPlacaModeloNovo(string placa)
        {
            // Rewrites the fifth character (index 4) when it is a digit, mapping 0 to A through 9
            // to J: "ABC1234" becomes "ABC1C34". A letter in that position leaves the plate
            // unchanged. The plate must have at least five characters, or indexing throws.
            switch (placa[4].ToString())
            {
                case "0":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "A");
                    break;
                case "1":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "B");
                    break;
                case "2":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "C");
                    break;
                case "3":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "D");
                    break;
                case "4":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "E");
                    break;
                case "5":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "F");
                    break;
                case "6":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "G");
                    break;
                case "7":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "H");
                    break;
                case "8":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "I");
                    break;
                case "9":
                    placa = placa.Remove(4, 1);
                    placa = placa.Insert(4, "J");
                    break;
            }

            return placa;
        }

        /// <summary>
        /// Metodo utilizado para atualizar a placa.
        /// </summary>
        /// <param name="placa">placa.</param>
        /// <param name="retornaPlaca">trazer a placa de retorno.</param>
        public void AtualizarPlaca(string placa, bool retornaPlaca = false)
        {
            // retornaPlaca true undoes a conversion: the row whose PLACA holds the converted form
            // gets the given plate back, and its PLACA_ANTERIOR is cleared.
            if (retornaPlaca)
            {
                string consultarPlaca = this.ConsultarPlacaModeloNovo(placa);
                string atualiza = $"update OFI_FICHA_SEGUIMENTO \n\t\t\t\t\t\t\tset PLACA = :placa,\n                            PLACA_ANTERIOR = null\n\t\t\t\t\t\t\tWHERE PLACA = :placaAntiga";
                // No update runs when the conversion changes nothing, that is, when the plate
                // already has a letter at index 4.
                if (consultarPlaca != placa)
                {
                    this.DbContext.Execute(atualiza, new { placa, placaAntiga = consultarPlaca });
                }
            }
            else
            {
                // Forward conversion: "ABC1234" becomes PLACA "ABC1C34" with PLACA_ANTERIOR
                // "ABC1234". This is why the lookups also match on PLACA_ANTERIOR.
                string consultarPlaca = this.ConsultarPlacaModeloNovo(placa);
                string atualiza = $"update OFI_FICHA_SEGUIMENTO \n\t\t\t\t\t\t\tset PLACA = :placaNova,\n                            PLACA_ANTERIOR = :placa\n\t\t\t\t\t\t\tWHERE PLACA = :placa";
                if (consultarPlaca != placa)
                {
                    this.DbContext.Execute(atualiza, new { placaNova = consultarPlaca, placa });
                }
            }
        }

        /// <summary>
        /// Metodo utilizado para buscar a aptidão do veiculo.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="numeroCrv">numeroCrv.</param>
        /// <param name="renavam">renavam.</param>
        /// <param name="tipoCrv">tipoCrv.</param>
        /// <returns>Retorna MostrarAptidao.</returns>
        public DTO.Models.Veiculo.MostrarAptidao ConsultarAptidao(int empresa, int revenda, string placa, string numeroCrv, string renavam, string tipoCrv)
        {
            DTO.Models.Veiculo.InformacoesVeiculoUsado informacoesVeiculo = null;
            // informacoesVeiculo stays null when the caller supplied both CRV number and Renavam;
            // the chassis then comes from the API response.
            if (string.IsNullOrEmpty(placa))
            {
                throw new BeltaroException("Placa não informada.");
            }

            // If either the CRV number or Renavam is missing, all three CRV fields are taken from
            // the ficha, replacing any tipoCrv the caller passed. The lookup uses tipo ' ', so no
            // invoice is joined. A missing vehicle throws inside ObterInformacoesVeiculo with the
            // message given here.
            if (string.IsNullOrEmpty(numeroCrv) || string.IsNullOrEmpty(renavam))
            {
                informacoesVeiculo = this.ObterInformacoesVeiculo(empresa, revenda, placa, ' ', "Veiculo não cadastrado sera necessario informar Renavam, Numero CRV, Tipo CRV.");

                if (informacoesVeiculo == null)
                {
                    throw new BeltaroException("Veiculo não esta cadastrado sera necessario preencher todos os campos.");
                }

                numeroCrv = informacoesVeiculo.NumeroCrv;
                renavam = informacoesVeiculo.Renavam;
                tipoCrv = informacoesVeiculo.TipoCrv;

                // Each field read from the ficha must be present, checked in the order tipo,
                // Renavam, number. The messages point the user to the ficha maintenance screen or
                // to entering the values by hand.
                if (string.IsNullOrEmpty(tipoCrv))
                {
                    throw new BeltaroException("Tipo do CRV é obrigatório! Informe o em [Oficina - Ficha de Seguimento - Manutenção] ou Preencha o Renavam e Número CRV e clique em pesquisar; ");
                }

                if (string.IsNullOrEmpty(renavam))
                {
                    throw new BeltaroException("Renavam é obrigatório! Informe o em [Oficina - Ficha de Seguimento - Manutenção] ou Preencha o Renavam e Número CRV e clique em pesquisar; ");
                }

                if (string.IsNullOrEmpty(numeroCrv))
                {
                    throw new BeltaroException("Número do CRV é obrigatório! Informe o em [Oficina - Ficha de Seguimento - Manutenção] ou Preencha o Renavam e Número CRV e clique em pesquisar; ");
                }
            }

            string retornoApiString;
            string tratarChassi = null;
            // São Paulo dealers post the raw values with the dealer CNPJ. Other dealers call
            // Renave by GET with query parameters and the certificate.
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/ConsultaAptidaoVeiculo";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new { Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda), Placa = placa, Renavam = renavam, TipoCrv = tipoCrv, NumeroCrv = numeroCrv });
                retornoApiString = this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request);
            }
            else
            {
                string localServico = "/api/aptidao-veiculo-estoque";
                var requestRenave = new RestRequest(Method.GET);
                // CRV number and Renavam are zero-padded and stripped of spaces, and the plate is
                // upper-cased: CRV "123" becomes "000000000123", and Renavam "45678" becomes
                // "00000045678".
                requestRenave.AddParameter("numeroCrv", this._renaveModulo.TirarEspacos(numeroCrv.ToString().PadLeft(12, '0')));
                requestRenave.AddParameter("placa", this._renaveModulo.TirarEspacos(placa.ToUpper()));
                requestRenave.AddParameter("renavam", this._renaveModulo.TirarEspacos(renavam.ToString().PadLeft(11, '0')));
                requestRenave.AddParameter("tipoCrv", tipoCrv);

                retornoApiString = this._renaveModulo.RequestRenave(empresa, revenda, localServico, requestRenave, this._renaveModulo.CarregarCertificado(empresa, revenda));

            }

            // The diagnostic section is read without a null check, so the response must carry it.
            var informacoes = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesAptidao>(retornoApiString);

            // Three flags get defaults when absent: veiculoApto false, veiculoSemAtpv true and the
            // sale-intent flag false. The text built below then reads Inapto, Sem ATPV and the
            // no-intent phrase for them.
            if (informacoes.diagnostico.veiculoApto == null)
            {
                informacoes.diagnostico.veiculoApto = false;
            }

            if (informacoes.diagnostico.veiculoSemAtpv == null)
            {
                informacoes.diagnostico.veiculoSemAtpv = true;
            }

            if (informacoes.diagnostico.veiculoTemIntencaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante == null)
            {
                informacoes.diagnostico.veiculoTemIntencaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante = false;
            }

            // Defaults for the optional sections. When the response has no transfer authorization
            // or debt block, the result shows empty strings, "Sem Debitos", zero amounts and null
            // boleto data.
            DateTime? dtaHoraAutorizacao = null;
            string tranferenciaCpfOperador = string.Empty;
            string cnpj = string.Empty;
            string nome = string.Empty;
            string existemDebitos = "Sem Debitos";
            string codigoBarras = null;
            string dataBoleto = null;
            string valorBoleto = null;
            float valDebitoLicenciamento = 0;
            float valDebitoIPVA = 0;
            float valDebitoMulta = 0;
            float valDebitoDPVAT = 0;
            float valTaxasDebDiversos = 0;
            bool? veiculoComRestricaoPgfn = false;
            if (informacoes.autorizacaoTransferencia != null)
            {
                // A present authorization block must include its timestamp, read with .Value,
                // along with the operator CPF and the authorizing establishment's CNPJ and name.
                dtaHoraAutorizacao = informacoes.autorizacaoTransferencia.dataHoraAutorizacao.Value;
                tranferenciaCpfOperador = informacoes.autorizacaoTransferencia.cpfOperadorResponsavelAutorizacao;
                cnpj = informacoes.autorizacaoTransferencia.estabelecimentoAutorizador.cnpj;
                nome = informacoes.autorizacaoTransferencia.estabelecimentoAutorizador.nome;
            }

            if (informacoes.diagnostico.veiculoComRestricaoPgfn != null)
            {
               veiculoComRestricaoPgfn = informacoes.diagnostico.veiculoComRestricaoPgfn;
            }

            if (informacoes.informacoesDebitos != null)
            {
                // The amounts are cast to float and printed with N2 later. Only the first boleto
                // is shown. An empty list gives "n/a" in all three boleto fields; a null list
                // leaves them null.
                existemDebitos = informacoes.informacoesDebitos.existemDebitos.Value ? "Existem Debitos" : "Sem Debitos";
                valDebitoLicenciamento = (float)informacoes.informacoesDebitos.valorDebitoLicenciamento;
                valDebitoIPVA = (float)informacoes.informacoesDebitos.valorDebitoIpva;
                valDebitoMulta = (float)informacoes.informacoesDebitos.valorDebitoMultas;
                valDebitoDPVAT = (float)informacoes.informacoesDebitos.valorDebitoDpvat;
                valTaxasDebDiversos = (float)informacoes.informacoesDebitos.valorTaxasEDebitosDiversos;
                if (informacoes.informacoesDebitos.boletos != null)
                {
                    codigoBarras = informacoes.informacoesDebitos.boletos.Count > 0 ? informacoes.informacoesDebitos.boletos[0].numeroCodigoBarras : "n/a";
                    dataBoleto = informacoes.informacoesDebitos.boletos.Count > 0 ? informacoes.informacoesDebitos.boletos[0].dataVencimentoBoleto.Value.ToString("dd/MM/yyyy") : "n/a";
                    valorBoleto = informacoes.informacoesDebitos.boletos.Count > 0 ? informacoes.informacoesDebitos.boletos[0].valorBoleto.ToString() : "n/a";
                }
            }

            if (informacoesVeiculo != null)
            {
                // The chassis from the local ficha is preferred when it was loaded; otherwise the
                // API's vehicle chassis is used.
                tratarChassi = informacoesVeiculo.Chassi;
            }
            else
            {
                tratarChassi = informacoes.veiculo.chassi;
            }

            string motivosParaNaoAptidao = string.Empty;
            // The reasons are joined with single spaces into one line; with none, the field stays
            // empty.
            if (informacoes.diagnostico.motivosParaNaoAptidao != null) motivosParaNaoAptidao = string.Join(' ', informacoes.diagnostico.motivosParaNaoAptidao);

            // Each boolean becomes a fixed phrase. Flags without a default above are read with
            // .Value and must be present. N2 prints two decimals with the culture's group
            // separator, so 1234.5 shows as 1,234.50 under an English culture. The CRV fields echo
            // the values used for the request.
            var mostrarAptidao = new DTO.Models.Veiculo.MostrarAptidao
            {
                Chassi = tratarChassi,
                UfJurisdicao = informacoes.veiculo.ufJurisdicao,
                ComunicacaoComDetranFalhou = informacoes.diagnostico.veiculoApto== true ? "Sem Conexão" : "Conexão Estabelecida",
                MotivosParaNaoAptidao = motivosParaNaoAptidao,
                VeiculoApto = informacoes.diagnostico.veiculoApto == true ? "Apto" : "Inapto",
                VeiculoComAlarme = informacoes.diagnostico.veiculoComAlarme.Value ? "Com alarme" : "Sem alarme",
                VeiculoBaixado = informacoes.diagnostico.veiculoBaixado.Value ? "Com registro de baixa" : "Sem registro de baixa",
                VeiculoComLicenciamentoProvisorio = informacoes.diagnostico.veiculoComLicenciamentoProvisorio.Value ? "Com licenciamento provisorio" : "Sem licenciamento provisorio",
                VeiculoComPendenciaDeEmissaoCrv = informacoes.diagnostico.veiculoComPendenciaDeEmissaoCrv.Value ? "Com pendencia de emissão CRV" : "Sem pendencia de emissão CRV",
                VeiculoComRecall = informacoes.diagnostico.veiculoComRecall.Value ? "Com recall" : "Sem recall",
                VeiculoComRestricaoImpeditivaNoDetran = informacoes.diagnostico.veiculoComRestricaoImpeditivaNoDetran.Value ? "Com restrição impeditiva no detran" : "Sem restrição impeditiva no detran",
                VeiculoComRestricaoJudicial = informacoes.diagnostico.veiculoComRestricaoJudicial.Value ? "Com restrição judicial" : "Sem Restrição Judicial",
                VeiculoComRestricaoNaReceitaFederal = informacoes.diagnostico.veiculoComRestricaoNaReceitaFederal.Value ? "Com restrição na receita federal" : "Sem restrição na receita federal",
                VeiculoComRestricaoPgfn = veiculoComRestricaoPgfn == true ? "Com restrição pgfn" : "Sem restrição pgfn",
                VeiculoComRouboFurto = informacoes.diagnostico.veiculoComRouboFurto.Value ? "Com roubo/furto" : "Sem roubo/furto",
                VeiculoSemAtpv = informacoes.diagnostico.veiculoSemAtpv == true ? "Sem ATPV" : "Com ATPV",
                VeiculoTemAutorizacaoTransferenciaParaEstabelecimentoDiferenteDoEstabelecimentoConsultante = informacoes.diagnostico.veiculoTemAutorizacaoTransferenciaParaEstabelecimentoDiferenteDoEstabelecimentoConsultante.Value ? "Tem autorização transferencia para est. diferente do estabelecimento consultante" : "Sem autorização transferencia para est. diferente do estabelecimento consultante",
                VeiculoTemComunicacaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante = informacoes.diagnostico.veiculoTemComunicacaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante.Value ? "Tem comunicação/venda para comprador diferente do estabelecimento consultante" : "Sem comunicação/venda para comprador diferente do estabelecimento consultante",
                VeiculoTemIntencaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante = informacoes.diagnostico.veiculoTemIntencaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante == true ? "Tem intenção de venda Para comprador diferente do estabelecimento consultante" : "Sem intenção de venda Para comprador diferente do estabelecimento consultante",
                ExistemDebitos = existemDebitos,
                ValDebitoLicenciamento = valDebitoLicenciamento.ToString("N2"),
                ValDebitoIPVA = valDebitoIPVA.ToString("N2"),
                ValDebitoMulta = valDebitoMulta.ToString("N2"),
                ValDebitoDPVAT = valDebitoDPVAT.ToString("N2"),
                ValTaxasDebDiversos = valTaxasDebDiversos.ToString("N2"),
                TranferenciaCPFOperador = tranferenciaCpfOperador,
                DataHoraAutorizacao = dtaHoraAutorizacao == null ? "n/a" : dtaHoraAutorizacao.Value.ToString("dd/MM/yyyy"),
                Cnpj = cnpj,
                Nome = nome,
                NumeroCrv = numeroCrv,
                Renavam = renavam,
                TipoCrv = tipoCrv,
                CodigoBarras = codigoBarras,
                DtaBoleto = dataBoleto,
                ValorBoleto = valorBoleto,
            };

            return mostrarAptidao;
        }

        /// <summary>
        /// Metodo utilizado para realizar a entrada.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="entradaUsado">entradaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarEntrada(int empresa, int revenda, int usuario, DTO.Models.Veiculo.EntradaUsadoModel entradaUsado)
        {
            // A zero value is rejected before any call is made.
            if (entradaUsado.Valor == 0)
            {
                throw new BeltaroException("Valor não pode ser igual a zero.");
            }

            // Renavam, security code and CRV number get a numeric check before either request is
            // built.
            this._renaveModulo.ValidarCamposNumericos(entradaUsado.Renavam, entradaUsado.CodSegCrv, entradaUsado.NumeroCrv);
            DTO.Models.Veiculo.RetornoModel retorno;
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/SolicitacaoEntrada";
                var request = new RestRequest(Method.POST);
                // The São Paulo body is flat: dealer CNPJ, CRV data with Renavam padded to 11 and
                // CRV number to 12 when present, buyer document, invoice key, value, brand and
                // model. CodigoTabelaDestinoNota tells that service which operation the shared
                // entry endpoint performs.
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    Renavam = string.IsNullOrEmpty(entradaUsado.Renavam) ? null : entradaUsado.Renavam.PadLeft(11, '0'),
                    Placa = entradaUsado.Placa,
                    NumeroCrv = string.IsNullOrEmpty(entradaUsado.NumeroCrv) ? null : entradaUsado.NumeroCrv.PadLeft(12, '0'),
                    TipoCrv = entradaUsado.TipoCrv,
                    CodSegCrv = entradaUsado.CodSegCrv,
                    TipoDocumento = entradaUsado.TipoDocumento,
                    Documento = entradaUsado.Documento,
                    Email = entradaUsado.Email,
                    NomeParceiroNegocio = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Email2 = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    CodigoTabelaDestinoNota = "SolicitacaoEntrada",
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                    QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    ValorVenda = entradaUsado.Valor,
                    Marca = this.gerRevendaModulo.ObterMarca(empresa, revenda, null),
                    Modelo = entradaUsado.Modelo,
                    VersaoDaFicha = "1.0",
                    AnoFabricacao = entradaUsado.AnoFabricacao,
                    AnoModelo = entradaUsado.AnoModelo,
                });
                // The returned Id is the new stock id that is stored on the ficha below.
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request));
            }
            else
            {
                string localServico = "/api/solicitacoes-entrada-estoque";
                var request = new RestRequest(Method.POST);
                // The Renave body nests the vehicle data under Veiculo and sends the dealer e-mail
                // twice. The invoice key is not part of it and is sent afterwards.
                request.AddJsonBody(new
                {
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    Email = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Email2 = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    ValorVenda = entradaUsado.Valor,
                    Veiculo = new
                    {
                        CodSegCrv = entradaUsado.CodSegCrv,
                        DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                        Documento = entradaUsado.Documento,
                        NumeroCrv = string.IsNullOrEmpty(entradaUsado.NumeroCrv) ? null : entradaUsado.NumeroCrv.PadLeft(12, '0'),
                        Placa = entradaUsado.Placa,
                        QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                        Renavam = string.IsNullOrEmpty(entradaUsado.Renavam) ? null : entradaUsado.Renavam.PadLeft(11, '0'),
                        TipoCrv = entradaUsado.TipoCrv,
                        TipoDocumento = entradaUsado.TipoDocumento,
                    },
                });
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda)));

                // The purchase invoice key is sent with the new stock id; on the São Paulo path
                // the key was already in the body. If that send fails it throws, and the local
                // updates below do not run.
                var informacoes = new DTO.Models.Veiculo.InformacoesChaveNotaFiscal()
                {
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    Evento = "COMPRA",
                    Placa = entradaUsado.Placa,
                    IdEstoque = retorno.Id,
                };
                this.RealizarEnvioDaChaveNotaFiscal(empresa, revenda, informacoes);
            }

            // Local bookkeeping after the remote entry: the stock id goes onto the ficha, then the
            // report records the entry with code 1 and flag 'N'.
            this.AtualizaIdRenaveUsadoFichaSeguimento(retorno.Id, entradaUsado.Placa);
            this._renaveRelatorioModulo.GravarEntrada(empresa, revenda, null, 1, entradaUsado.Placa, usuario, retorno.Id, null, 'N');
            return "Entrada Realizada";
        }

        /// <summary>
        /// Metodo utilizado para realizar a entrada do veiculo proprio.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="entradaUsado">entradaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarEntradaVeiculoProprio(int empresa, int revenda, int usuario, DTO.Models.Veiculo.EntradaUsadoModel entradaUsado)
        {
            // São Paulo dealers are refused before any other check.
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                throw new BeltaroException("Entrada de veiculo proprio não esta liberada para SP.");
            }

            if (entradaUsado.Valor == 0)
            {
                throw new BeltaroException("Valor não pode ser igual a zero.");
            }

            DTO.Models.Veiculo.RetornoModel retorno;
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/SolicitacaoEntrada";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    Renavam = entradaUsado.Renavam,
                    Placa = entradaUsado.Placa,
                    NumeroCrv = entradaUsado.NumeroCrv,
                    TipoCrv = entradaUsado.TipoCrv,
                    CodSegCrv = entradaUsado.CodSegCrv,
                    TipoDocumento = entradaUsado.TipoDocumento,
                    Documento = entradaUsado.Documento,
                    Email = entradaUsado.Email,
                    NomeParceiroNegocio = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Email2 = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    CodigoTabelaDestinoNota = "SolicitacaoEntradaVeiculoProprio",
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                    QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    ValorVenda = entradaUsado.Valor,
                    Marca = this.gerRevendaModulo.ObterMarca(empresa, revenda, null),
                    Modelo = entradaUsado.Modelo,
                    VersaoDaFicha = "1.0",
                    AnoFabricacao = entradaUsado.AnoFabricacao,
                    AnoModelo = entradaUsado.AnoModelo,
                });
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request));
            }
            else
            {
                // Own-vehicle entries use a separate endpoint. Only the CRV number is zero-padded
                // here, and neither value nor buyer document is sent.
                string localServico = "/api/solicitacoes-entrada-estoque-veiculo-proprio";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    Veiculo = new
                    {
                        CodSegCrv = entradaUsado.CodSegCrv,
                        DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                        NumeroCrv = entradaUsado.NumeroCrv.ToString().PadLeft(12, '0'),
                        Placa = entradaUsado.Placa,
                        QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                        Renavam = entradaUsado.Renavam,
                        TipoCrv = entradaUsado.TipoCrv,
                    },
                });
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda)));

                var informacoes = new DTO.Models.Veiculo.InformacoesChaveNotaFiscal()
                {
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    Evento = "COMPRA",
                    Placa = entradaUsado.Placa,
                    IdEstoque = retorno.Id,
                };
                this.RealizarEnvioDaChaveNotaFiscal(empresa, revenda, informacoes);
            }

            this.AtualizaIdRenaveUsadoFichaSeguimento(retorno.Id, entradaUsado.Placa);
            // Recorded with code 2, which sets these entries apart from the code 1 used by
            // RealizarEntrada.
            this._renaveRelatorioModulo.GravarEntrada(empresa, revenda, null, 2, entradaUsado.Placa, usuario, retorno.Id, null, 'N');
            return "Entrada Realizada";
        }

        /// <summary>
        /// Metodo utilizado para cancelar a entrada.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="entradaUsado">entradaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarCancelamentoDaEntrada(int empresa, int revenda, DTO.Models.Veiculo.EntradaUsadoModel entradaUsado)
        {
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                // São Paulo cancellations go to the same entry endpoint, told apart by
                // CodigoTabelaDestinoNota "Cancelamento".
                string localServico = "/api/SolicitacaoEntrada";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    Renavam = entradaUsado.Renavam,
                    Placa = entradaUsado.Placa,
                    NumeroCrv = entradaUsado.NumeroCrv,
                    TipoCrv = entradaUsado.TipoCrv,
                    CodSegCrv = entradaUsado.CodSegCrv,
                    TipoDocumento = entradaUsado.TipoDocumento,
                    Documento = entradaUsado.Documento,
                    Email = entradaUsado.Email,
                    NomeParceiroNegocio = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Email2 = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    CodigoTabelaDestinoNota = "Cancelamento",
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                    QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    ValorVenda = entradaUsado.Valor,
                    Marca = this.gerRevendaModulo.ObterMarca(empresa, revenda, null),
                    Modelo = entradaUsado.Modelo,
                    VersaoDaFicha = "1.0",
                    AnoFabricacao = entradaUsado.AnoFabricacao,
                    AnoModelo = entradaUsado.AnoModelo,
                });
                this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request);
            }
            else
            {
                string localServico = "/api/solicitacoes-cancelamento-estoque";
                var request = new RestRequest(Method.POST);
                // The Renave cancellation identifies the vehicle by plate, Renavam and CRV data
                // and stamps the current time.
                request.AddJsonBody(new
                {
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    DataEntradaSaida = DateTime.Now,
                    Veiculo = new
                    {
                        CodSegCrv = entradaUsado.CodSegCrv,
                        NumeroCrv = entradaUsado.NumeroCrv.ToString().PadLeft(12, '0'),
                        Placa = entradaUsado.Placa,
                        Renavam = entradaUsado.Renavam,
                    },
                });

                this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda));
            }

            // The response is not read. After the call, the ficha id is cleared and the report and
            // approval records for the plate are deleted.
            this.ApagarIdRenave(empresa, revenda, entradaUsado.Placa);
            this._renaveRelatorioModulo.DeletarEntradaRealizada(empresa, revenda, null, entradaUsado.Placa);
            this.renaveProcessoAprovacao.DeletarAprovacao(empresa, revenda, null, entradaUsado.Placa);
            return "Entrada Cancelada";
        }

        /// <summary>
        /// Metodo utilizado para realizar a saida.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="saidaUsado">saidaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarSaida(int empresa, int revenda, int usuario, DTO.Models.Veiculo.SaidaUsadoModel saidaUsado)
        {
            this._renaveModulo.ValidarCamposNumericos(saidaUsado.Renavam, saidaUsado.CodSegCrv, saidaUsado.NumeroCrv);
            // The approval process for the RealizarAptidaoDenuncias stage is checked before the
            // other rules.
            this.renaveProcessoAprovacao.VerificaProcessoAprovacao(empresa, revenda, null, saidaUsado.Placa, EnumExtension.ObterDescricao(EnumRenaveZeroUsado.RealizarAptidaoDenuncias), saidaUsado.IdRenave.Value);
            if (saidaUsado.IdRenave == null)
            {
                throw new BeltaroException("IdRenave não informado.");
            }

            if (saidaUsado.Valor == 0)
            {
                throw new BeltaroException("Valor não pode ser igual a zero.");
            }

            // A plate with no report record gets a billing control row, then an entry with code 99
            // and flag 'S', before the exit is sent.
            if (!this._renaveRelatorioModulo.VerificaSeExisteCadastro(empresa, revenda, null, null, saidaUsado.Placa))
            {
                this._renaveModulo.ControleBilhetagem(empresa, revenda, null, saidaUsado.Placa, null, "S", "S");
                this._renaveRelatorioModulo.GravarEntrada(empresa, revenda, null, 99, saidaUsado.Placa, usuario, saidaUsado.IdRenave, null, 'S');
            }

            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                // The São Paulo exit requires the municipality code of the sale, which the caller
                // supplies.
                if (saidaUsado.CodigoMunicipioVenda == null)
                {
                    throw new BeltaroException("Codigo do municipio não pode ser vazio.");
                }

                string localServico = "/api/SolicitacaoSaida";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    Renavam = saidaUsado.Renavam,
                    Placa = saidaUsado.Placa,
                    NumeroCrv = saidaUsado.NumeroCrv,
                    CodSegCrv = saidaUsado.CodSegCrv,
                    TipoCrv = saidaUsado.TipoCrv,
                    Valor = saidaUsado.Valor,
                    TipoDocumento = saidaUsado.TipoDocumento,
                    Documento = saidaUsado.Documento,
                    Nome = saidaUsado.Nome,
                    Email = saidaUsado.Email,
                    Cep = this._renaveModulo.FormataCEP(saidaUsado.Cep),
                    Logradouro = saidaUsado.Logradouro,
                    Numero = saidaUsado.Numero,
                    Complemento = saidaUsado.Complemento,
                    Bairro = saidaUsado.Bairro,
                    Municipio = saidaUsado.Municipio,
                    UF = saidaUsado.UF,
                    DataEntradaSaida = saidaUsado.DataEntradaSaida,
                    CodigoMunicipioVenda = saidaUsado.CodigoMunicipioVenda,
                    ChaveNotaFiscal = saidaUsado.ChaveNotaFiscal,
                    CodigoTabelaDestinoNota = "Saida",
                });
                this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request, false, true, true, saidaUsado.Placa);
            }
            else
            {
                // The result is discarded; the call is made for its exception path, which reports
                // that the plate is not confirmed when the stock query fails.
                _ = this.ConsultaEstoque(empresa, revenda, new DTO.Models.Veiculo.PesquisaEstoqueUsado { Placa = saidaUsado.Placa, EstadoEstoque = "CONFIRMADO" }, true, $"Placa {saidaUsado.Placa} não esta como confirmado.");
                // The buyer municipality is resolved to an IBGE code and checked against the name
                // before the body is built.
                var informaco = this._renaveModulo.ObterCodigoMunicipio(empresa, revenda, saidaUsado.Municipio, saidaUsado.UF);
                string municipioIBGE = this._renaveModulo.ValidaMunicipio(informaco, saidaUsado.Municipio);

                string localServico = "/api/solicitacoes-saida-estoque";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Adquirente = new
                    {
                        Email = saidaUsado.Email,
                        Endereco = new
                        {
                            Bairro = saidaUsado.Bairro,
                            Cep = this._renaveModulo.FormataCEP(saidaUsado.Cep),
                            CodigoMunicipioIBGE = municipioIBGE,
                            Complemento = saidaUsado.Complemento,
                            Logradouro = saidaUsado.Logradouro,
                            NumeroEndereco = saidaUsado.Numero.ToString(),
                        },
                        Nome = saidaUsado.Nome,
                        Documento = saidaUsado.Documento,
                        TipoDocumento = saidaUsado.TipoDocumento,
                    },
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    DataEntradaSaida = saidaUsado.DataEntradaSaida.ToDate(),
                    Email = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    ValorVenda = saidaUsado.Valor,
                    Veiculo = new
                    {
                        CodSegCrv = saidaUsado.CodSegCrv,
                        NumeroCrv = saidaUsado.NumeroCrv.ToString().PadLeft(12, '0'),
                        Placa = saidaUsado.Placa,
                        Renavam = saidaUsado.Renavam,
                    },
                });
                // The report entry with code 99 is written before the request is sent.
                this._renaveRelatorioModulo.GravarEntrada(empresa, revenda, null, 99, saidaUsado.Placa, usuario, saidaUsado.IdRenave, null, 'S');
                this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda), true, true, null, saidaUsado.Placa);

                // The sale invoice key is sent with the existing stock id.
                var informacoes = new DTO.Models.Veiculo.InformacoesChaveNotaFiscal()
                {
                    ChaveNotaFiscal = saidaUsado.ChaveNotaFiscal,
                    Evento = "VENDA",
                    Placa = saidaUsado.Placa,
                    IdEstoque = saidaUsado.IdRenave,
                };
                this.RealizarEnvioDaChaveNotaFiscal(empresa, revenda, informacoes);
            }

            // Both paths end by setting situation 3 with today's date and marking the approval
            // with 'S'.
            this._renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 3, null, saidaUsado.Placa, DateTime.Now.Date);
            this.renaveProcessoAprovacao.AtualizaSaidaRenave(empresa, revenda, null, saidaUsado.Placa, 'S');
            return "Saida Realizada";
        }

        /// <summary>
        /// Metodo utilizado para cancelar a saida.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="saidaUsado">saidaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarCancelamentoSaida(int empresa, int revenda, int usuario, DTO.Models.Veiculo.SaidaUsadoModel saidaUsado)
        {
            // The exit date arrives as text and is converted once; only the São Paulo body uses
            // it.
            DateTime dataEntradaSaida = saidaUsado.DataEntradaSaida.ToDateTime();
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/SolicitacaoSaida";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    Renavam = saidaUsado.Renavam,
                    Placa = saidaUsado.Placa,
                    NumeroCrv = saidaUsado.NumeroCrv,
                    CodSegCrv = saidaUsado.CodSegCrv,
                    TipoCrv = saidaUsado.TipoCrv,
                    Valor = saidaUsado.Valor,
                    TipoDocumento = saidaUsado.TipoDocumento,
                    Documento = saidaUsado.Documento,
                    Nome = saidaUsado.Nome,
                    Email = saidaUsado.Email,
                    Cep = this._renaveModulo.FormataCEP(saidaUsado.Cep),
                    Logradouro = saidaUsado.Logradouro,
                    Numero = saidaUsado.Numero,
                    Complemento = saidaUsado.Complemento,
                    Bairro = saidaUsado.Bairro,
                    Municipio = saidaUsado.Municipio,
                    UF = saidaUsado.UF,
                    DataEntradaSaida = dataEntradaSaida,
                    ChaveNotaFiscal = saidaUsado.ChaveNotaFiscal,
                    CodigoTabelaDestinoNota = "Cancelamento",
                });
                // The São Paulo response carries the stock under Estoques. Its id replaces the
                // ficha id and is passed to the ATPV reset.
                var data = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoDataStock>(this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request));
                this.AtualizaIdRenaveUsadoFichaSeguimento(data.Estoques.Id, saidaUsado.Placa);
                // Billing control for the cancellation ('C'), then situation 1, then an ATPV
                // update with no date.
                this._renaveModulo.ControleBilhetagem(empresa, revenda, null, saidaUsado.Placa, 'C', "S", "S");
                this._renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 1, null, saidaUsado.Placa);
                this._renaveRelatorioModulo.AtualizaEnvioATPV(empresa, revenda, usuario, data.Estoques.Id.Value, saidaUsado.Placa);
            }
            else
            {
                string localServico = "/api/solicitacoes-cancelamento-saida-estoque";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    DataEntradaSaida = DateTime.Now,
                    EstoqueId = saidaUsado.IdRenave.Value,
                });
                // Renave cancels by stock id and answers with the id that is then stored on the
                // ficha and on the approval record.
                var retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda)));
                this.AtualizaIdRenaveUsadoFichaSeguimento(retorno.Id, saidaUsado.Placa);
                this.renaveProcessoAprovacao.AtualizaIDRenave(empresa, revenda, retorno.Id, null, saidaUsado.Placa);
                // Same billing call as the São Paulo path except for the last flag, "N" instead of
                // "S".
                this._renaveModulo.ControleBilhetagem(empresa, revenda, null, saidaUsado.Placa, 'C', "S", "N");
                this._renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 1, null, saidaUsado.Placa);
                this._renaveRelatorioModulo.AtualizaEnvioATPV(empresa, revenda, usuario, retorno.Id, saidaUsado.Placa);
            }

            // Both paths end by removing the approval record for the plate.
            this.renaveProcessoAprovacao.DeletarAprovacao(empresa, revenda, null, saidaUsado.Placa);
            return "Cancelamento de saída de estoque realizado com sucesso!";
        }

        /// <summary>
        /// Metodo utilizado para realizar a transferencia dos estabelecimentos.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="entradaUsado">entradaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarTranferenciaEntreEstabelecimentos(int empresa, int revenda, int usuario, DTO.Models.Veiculo.EntradaUsadoModel entradaUsado)
        {
            DTO.Models.Veiculo.RetornoModel retorno;
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                // The São Paulo transfer requires an e-mail, and the document type is sent as
                // CNPJ.
                if (string.IsNullOrEmpty(entradaUsado.Email))
                {
                    throw new BeltaroException("E-mail não informado.");
                }

                string localServico = "/api/SolicitacaoEntrada";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    Renavam = entradaUsado.Renavam,
                    Placa = entradaUsado.Placa,
                    NumeroCrv = entradaUsado.NumeroCrv,
                    TipoCrv = entradaUsado.TipoCrv,
                    CodSegCrv = entradaUsado.CodSegCrv,
                    TipoDocumento = "CNPJ",
                    Documento = entradaUsado.Documento,
                    Email = entradaUsado.Email,
                    NomeParceiroNegocio = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Email2 = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    CodigoTabelaDestinoNota = "TransferenciaEntreEstabelecimentos",
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                    QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    ValorVenda = entradaUsado.Valor,
                    Marca = this.gerRevendaModulo.ObterMarca(empresa, revenda, null),
                    Modelo = entradaUsado.Modelo,
                    VersaoDaFicha = "1.0",
                    AnoFabricacao = entradaUsado.AnoFabricacao,
                    AnoModelo = entradaUsado.AnoModelo,
                });
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request));
            }
            else
            {
                string localServico = "/api/solicitacoes-transferencia-entre-estabelecimentos";
                var request = new RestRequest(Method.POST);
                // Renave credits the stock to the CNPJ in Documento and needs only plate, Renavam
                // and odometer data.
                request.AddJsonBody(new
                {
                    CnpjCreditado = entradaUsado.Documento,
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    Email = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Veiculo = new
                    {
                        DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                        Placa = entradaUsado.Placa,
                        QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                        Renavam = entradaUsado.Renavam,
                    },
                });
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda)));

                // The purchase invoice key is sent with the id returned by the transfer.
                var informacoes = new DTO.Models.Veiculo.InformacoesChaveNotaFiscal()
                {
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    Evento = "COMPRA",
                    Placa = entradaUsado.Placa,
                    IdEstoque = retorno.Id,
                };
                this.RealizarEnvioDaChaveNotaFiscal(empresa, revenda, informacoes);
            }

            // Both paths then delete the stored document for the plate, save the invoice key as
            // operation EE with status P, record the entry with code 5 and store the new id on the
            // ficha.
            this._renaveModulo.DeletaDocumento(entradaUsado.Placa);
            this.veiRenaveNotas.GravarChaveNota(empresa, revenda, retorno.Id, entradaUsado.Placa, "EE", "COMPRA", entradaUsado.ChaveNotaFiscal, "P");
            this._renaveRelatorioModulo.GravarEntrada(empresa, revenda, null, 5, entradaUsado.Placa, usuario, retorno.Id, null, 'N');
            this.AtualizaIdRenaveUsadoFichaSeguimento(retorno.Id, entradaUsado.Placa);
            return "Transferência realizada com sucesso!";
        }

        /// <summary>
        /// Metodo utilizado para realizar a transferencia entre filial.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="entradaUsado">entradaUsado.</param>
        /// <param name="idRenaveAntigo">id do renave Antigo.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarTransferenciaEntreFiliais(int empresa, int revenda, int usuario, DTO.Models.Veiculo.EntradaUsadoModel entradaUsado, int idRenaveAntigo)
        {
            DTO.Models.Veiculo.RetornoModel retorno;
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                // As in the establishment transfer, the São Paulo path requires an e-mail.
                if (string.IsNullOrEmpty(entradaUsado.Email))
                {
                    throw new BeltaroException("E-mail não informado.");
                }

                string localServico = "/api/SolicitacaoEntrada";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    Renavam = entradaUsado.Renavam,
                    Placa = entradaUsado.Placa,
                    NumeroCrv = entradaUsado.NumeroCrv,
                    TipoCrv = entradaUsado.TipoCrv,
                    CodSegCrv = entradaUsado.CodSegCrv,
                    TipoDocumento = "CNPJ",
                    Documento = entradaUsado.Documento,
                    Email = entradaUsado.Email,
                    NomeParceiroNegocio = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Email2 = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    CodigoTabelaDestinoNota = "TransferenciaEntreFiliais",
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                    QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                    ChaveNotaFiscal = entradaUsado.ChaveNotaFiscal,
                    ValorVenda = entradaUsado.Valor,
                    Marca = this.gerRevendaModulo.ObterMarca(empresa, revenda, null),
                    Modelo = entradaUsado.Modelo,
                    VersaoDaFicha = "1.0",
                    AnoFabricacao = entradaUsado.AnoFabricacao,
                    AnoModelo = entradaUsado.AnoModelo,
                });
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request));
            }
            else
            {
                string localServico = "/api/solicitacoes-transferencia-entre-filiais";
                var request = new RestRequest(Method.POST);
                // The branch transfer body matches the establishment one. Neither path sends an
                // invoice key here; keys are only saved below.
                request.AddJsonBody(new
                {
                    CnpjCreditado = entradaUsado.Documento,
                    CpfOperador = this._renaveModulo.FormataCPF(entradaUsado.CpfOperador),
                    DataEntradaSaida = entradaUsado.DataEntradaSaida.ToDate(),
                    Email = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Veiculo = new
                    {
                        DataHoraMedicao = entradaUsado.DataHoraMedicaoHodometro.ToDate(),
                        Placa = entradaUsado.Placa,
                        QuilometragemHodometro = entradaUsado.QuilometragemHodometro,
                        Renavam = entradaUsado.Renavam,
                    },
                });
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda)));
            }

            // The CNPJ in Documento is resolved to an empresa/revenda pair, which receives the
            // sale-side key.
            var informacoesGerRevenda = this.gerRevendaModulo.ObterEmpresaRevendaPorCNPJ(entradaUsado.Documento);

            this.AtualizaIdRenaveUsadoFichaSeguimento(retorno.Id, entradaUsado.Placa);
            this._renaveModulo.DeletaDocumento(entradaUsado.Placa);
            // Two keys are saved. EF/COMPRA goes under this dealer with the new id and status P.
            // SF/VENDA goes under the dealer found by CNPJ with the old id and status PD.
            // EnviaChaveDaNotaTransferencia also updates the plate situation for EF rows.
            this.veiRenaveNotas.GravarChaveNota(empresa, revenda, retorno.Id, entradaUsado.Placa, "EF", "COMPRA", entradaUsado.ChaveNotaFiscal, "P");
            this.veiRenaveNotas.GravarChaveNota(informacoesGerRevenda.Empresa, informacoesGerRevenda.Revenda, idRenaveAntigo, entradaUsado.Placa, "SF", "VENDA", entradaUsado.ChaveNotaFiscal, "PD");
            // The report moves the vehicle with code 6 and the new stock id.
            this._renaveRelatorioModulo.EnviaVeiculoParaOutraRevenda(empresa, revenda, 6, usuario, retorno.Id, null, entradaUsado.Placa);
            return "Transferência realizada com sucesso!";
        }

        /// <summary>
        /// Metodo utilizado para realizar a autorização de transferencia.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="saidaUsado">saidaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarAutorizacaoDeTranferencia(int empresa, int revenda, int usuario, DTO.Models.Veiculo.SaidaUsadoModel saidaUsado)
        {
            // Validation order: numeric fields, then the buyer CNPJ against the invoice key, then
            // the approval stage. All of it runs before any remote call.
            this._renaveModulo.ValidarCamposNumericos(saidaUsado.Renavam, saidaUsado.CodSegCrv, saidaUsado.NumeroCrv);
            this._renaveMovimentoCapa.ValidarCNPJ(empresa, revenda, saidaUsado.Documento, saidaUsado.ChaveNotaFiscal);
            this.renaveProcessoAprovacao.VerificaProcessoAprovacao(empresa, revenda, null, saidaUsado.Placa, EnumExtension.ObterDescricao(EnumRenaveZeroUsado.RealizarAptidaoDenuncias), saidaUsado.IdRenave.Value);
            // When VerificaCNPJ returns false for the buyer document, billing control and
            // situation 99 are set before the request.
            if (!this._renaveModulo.VerificaCNPJ(saidaUsado.Documento, empresa))
            {
                this._renaveModulo.ControleBilhetagem(empresa, revenda, null, saidaUsado.Placa, null, "T", "N");
                this._renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 99, null, saidaUsado.Placa, DateTime.Now.Date);
            }

            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/SolicitacaoSaida";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    Renavam = saidaUsado.Renavam,
                    Placa = saidaUsado.Placa,
                    NumeroCrv = saidaUsado.NumeroCrv,
                    CodSegCrv = saidaUsado.CodSegCrv,
                    TipoCrv = saidaUsado.TipoCrv,
                    Valor = saidaUsado.Valor,
                    TipoDocumento = "CNPJ",
                    Documento = saidaUsado.Documento,
                    Nome = saidaUsado.Nome,
                    Email = saidaUsado.Email,
                    Cep = this._renaveModulo.FormataCEP(saidaUsado.Cep),
                    Logradouro = saidaUsado.Logradouro,
                    Numero = saidaUsado.Numero,
                    Complemento = saidaUsado.Complemento,
                    Bairro = saidaUsado.Bairro,
                    Municipio = saidaUsado.Municipio,
                    UF = saidaUsado.UF,
                    DataEntradaSaida = saidaUsado.DataEntradaSaida,
                    CodigoMunicipioVenda = saidaUsado.CodigoMunicipioVenda,
                    ChaveNotaFiscal = saidaUsado.ChaveNotaFiscal,
                    CodigoTabelaDestinoNota = "AutorizacaoTransferencia",
                });
                this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request, false, true, true, saidaUsado.Placa);
            }
            else
            {
                // As in RealizarSaida, the stock query is run only for its error path.
                _ = this.ConsultaEstoque(empresa, revenda, new DTO.Models.Veiculo.PesquisaEstoqueUsado { Placa = saidaUsado.Placa, EstadoEstoque = "CONFIRMADO" }, true, $"Placa {saidaUsado.Placa} não esta como confirmado.");
                string localServico = "/api/autorizacoes-transferencias";
                var request = new RestRequest(Method.POST);
                // Renave needs only buyer CNPJ, operator, dealer e-mail, plate and value.
                request.AddJsonBody(new
                {
                    Cnpj = saidaUsado.Documento,
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    Email = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Placa = saidaUsado.Placa,
                    Valor = saidaUsado.Valor,
                });
                this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda), true, true, null, saidaUsado.Placa);
            }

            // The sale invoice key is saved as operation A with the current stock id, and the
            // approval is marked with 'S'.
            this.veiRenaveNotas.GravarChaveNota(empresa, revenda, saidaUsado.IdRenave.Value, saidaUsado.Placa, "A", "VENDA", saidaUsado.ChaveNotaFiscal, "P");
            this.renaveProcessoAprovacao.AtualizaSaidaRenave(empresa, revenda, null, saidaUsado.Placa, 'S');
            // The situation depends on VerificaCNPJ again: 4 when it returns false, 7 otherwise.
            if (!this._renaveModulo.VerificaCNPJ(saidaUsado.Documento, empresa))
            {
                this._renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 4, null, saidaUsado.Placa, DateTime.Now.Date);
            }
            else
            {
                this._renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 7, null, saidaUsado.Placa, DateTime.Now.Date);
            }

            return "Autorização de transferência realizada com sucesso!";
        }

        /// <summary>
        /// Metodo utilizado para realizar o cancelamento de autorização de transferencia.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="saidaUsado">saidaUsado.</param>
        /// <returns>Retorna mensagem</returns>
        public string CancelarAutorizacaoDeTranferencia(int empresa, int revenda, int usuario, DTO.Models.Veiculo.SaidaUsadoModel saidaUsado)
        {
            // The municipality is resolved before the path is chosen, so an invalid municipality
            // stops both variants, although only the São Paulo body uses the code.
            var informaco = this._renaveModulo.ObterCodigoMunicipio(empresa, revenda, saidaUsado.Municipio, saidaUsado.UF);
            string municipioIBGE = this._renaveModulo.ValidaMunicipio(informaco, saidaUsado.Municipio);

            DTO.Models.Veiculo.RetornoModel retorno;
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/SolicitacaoSaida";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    Renavam = saidaUsado.Renavam,
                    Placa = saidaUsado.Placa,
                    NumeroCrv = saidaUsado.NumeroCrv,
                    CodSegCrv = saidaUsado.CodSegCrv,
                    TipoCrv = saidaUsado.TipoCrv,
                    Valor = saidaUsado.Valor,
                    TipoDocumento = saidaUsado.TipoDocumento,
                    Documento = saidaUsado.Documento,
                    Nome = saidaUsado.Nome,
                    Email = saidaUsado.Email,
                    Cep = this._renaveModulo.FormataCEP(saidaUsado.Cep),
                    Logradouro = saidaUsado.Logradouro,
                    Numero = saidaUsado.Numero,
                    Complemento = saidaUsado.Complemento,
                    Bairro = saidaUsado.Bairro,
                    Municipio = saidaUsado.Municipio,
                    UF = saidaUsado.UF,
                    DataEntradaSaida = saidaUsado.DataEntradaSaida,
                    CodigoMunicipioVenda = municipioIBGE,
                    ChaveNotaFiscal = saidaUsado.ChaveNotaFiscal,
                    CodigoTabelaDestinoNota = "Cancelamento",
                });

                // Billing control runs before the request on both paths, so it is recorded even if
                // the request then fails.
                this._renaveModulo.ControleBilhetagem(empresa, revenda, null, saidaUsado.Placa, 'C', "T", "S");
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request));
            }
            else
            {
                string localServico = "/api/cancelamentos-autorizacoes-transferencias";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = saidaUsado.Documento,
                    CpfOperador = this._renaveModulo.FormataCPF(saidaUsado.CpfOperador),
                    Email = this._renaveModulo.InformacoesEMAILEmpresa(empresa, revenda),
                    Placa = saidaUsado.Placa,
                    Valor = saidaUsado.Valor,
                });
                this._renaveModulo.ControleBilhetagem(empresa, revenda, null, saidaUsado.Placa, 'C', "T", "N");
                retorno = JsonConvert.DeserializeObject<DTO.Models.Veiculo.RetornoModel>(this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda)));
            }

            // After either call, the pending invoice key for the plate is removed and the ficha id
            // is set from the response, matched by the plate the response returns. The approval is
            // then marked 'N' and the situation set back to 1 without a date.
            this.veiRenaveNotas.DeletaEnviNota(saidaUsado.Placa);
            this.AtualizaIdRenaveUsadoFichaSeguimento(retorno.Id, retorno.Placa);
            this.renaveProcessoAprovacao.AtualizaSaidaRenave(empresa, revenda, null, saidaUsado.Placa, 'N');
            this._renaveRelatorioModulo.AtualizaSituacao(empresa, revenda, usuario, 1, null, saidaUsado.Placa, null);
            return "Autorização Cancelada";
        }

        /// <summary>
        /// Metodo utilizado para buscar a consulta no estoque.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="pesquisaEstoque">pesquisaEstoque.</param>
        /// <param name="verificaErro">verificaErro.</param>
        /// <param name="msg">msg.</param>
        /// <returns>Retorna lista de estoques.</returns>
        public List<DTO.Models.Veiculo.MostrarEstoque> ConsultaEstoque(int empresa, int revenda, DTO.Models.Veiculo.PesquisaEstoqueUsado pesquisaEstoque, bool verificaErro = true, string msg = null)
        {
            // Every failure inside, remote or parsing, is rethrown as a BeltaroException with
            // status 412, using msg when given and the original message otherwise.
            try
            {
                string retornoApi;
                string dataHoraRegistroEntradaInicial = null;
                string dataHoraRegistroEntradaFinal = null;
                string dataHoraRegistroSaidaInicial = null;
                string dataHoraRegistroSaidaFinal = null;

                // Dates become day-bound strings: start dates get T00:00 and end dates T23:59
                // after the yyyy-MM-dd part.
                if (pesquisaEstoque.DataEntradaInicial != null)
                {
                    dataHoraRegistroEntradaInicial = pesquisaEstoque.DataEntradaInicial.Value.ToString("yyyy-MM-ddT00:00");
                }

                if (pesquisaEstoque.DataEntradaFinal != null)
                {
                    dataHoraRegistroEntradaFinal = pesquisaEstoque.DataEntradaFinal.Value.ToString("yyyy-MM-ddT23:59");
                }

                if (pesquisaEstoque.DataSaidaInicial != null)
                {
                    dataHoraRegistroSaidaInicial = pesquisaEstoque.DataSaidaInicial.Value.ToString("yyyy-MM-ddT00:00");
                }

                if (pesquisaEstoque.DataSaidaFinal != null)
                {
                    dataHoraRegistroSaidaFinal = pesquisaEstoque.DataSaidaFinal.Value.ToString("yyyy-MM-ddT23:59");
                }

                // São Paulo dealers post every filter, CRV and Renavam included. Renave gets only
                // plate, state and dates as query parameters.
                if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
                {
                    string localServico = "/api/ConsultaEstoques";
                    var request = new RestRequest(Method.POST);
                    request.AddJsonBody(new
                    {
                        Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                        NumeroCrv = pesquisaEstoque.NumeroCrv,
                        EstadoDoEstoque = pesquisaEstoque.EstadoEstoque,
                        Placa = pesquisaEstoque.Placa,
                        Renavam = pesquisaEstoque.Renavam,
                        TipoCrv = pesquisaEstoque.TipoCrv,
                        DataHoraRegistroEntradaInicial = dataHoraRegistroEntradaInicial,
                        DataHoraRegistroEntradaFinal = dataHoraRegistroEntradaFinal,
                        DataHoraRegistroSaidaInicial = dataHoraRegistroSaidaInicial,
                        DataHoraRegistroSaidaFinal = dataHoraRegistroSaidaFinal,
                    });
                    // verificaErro is passed through to the request helper; GravacaoCRLV sets it
                    // to false.
                    retornoApi = this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request, false, verificaErro);
                }
                else
                {
                    string localServico = "/api/estoques";
                    var requestRenave = new RestRequest(Method.GET);
                    requestRenave.AddParameter("placa", pesquisaEstoque.Placa);
                    requestRenave.AddParameter("estadoEstoque", pesquisaEstoque.EstadoEstoque);
                    requestRenave.AddParameter("dataHoraRegistroEntradaInicial", dataHoraRegistroEntradaInicial);
                    requestRenave.AddParameter("dataHoraRegistroEntradaFinal", dataHoraRegistroEntradaFinal);
                    requestRenave.AddParameter("dataHoraRegistroSaidaInicial", dataHoraRegistroSaidaInicial);
                    requestRenave.AddParameter("dataHoraRegistroSaidaFinal", dataHoraRegistroSaidaFinal);
                    retornoApi = this._renaveModulo.RequestRenave(empresa, revenda, localServico, requestRenave, this._renaveModulo.CarregarCertificado(empresa, revenda), verificaErro);
                }

                List<DTO.Models.Veiculo.MostrarEstoque> preencheLista = null;

                // The list is parsed only when the raw response contains the "entradaEstoque":{
                // marker. Otherwise null is returned, so an empty array yields null rather than an
                // empty list.
                if (retornoApi.Contains("\"entradaEstoque\":{"))
                {
                    var informacoes = JsonConvert.DeserializeObject<List<DTO.Models.Veiculo.ConsultaEstoqueRetorno>>(retornoApi);
                    if (informacoes != null)
                    {
                        // CarregaEstoqueUsado turns the raw entries into display rows.
                        preencheLista = this._renaveModulo.CarregaEstoqueUsado(empresa, revenda, informacoes);
                    }
                }
                
                return preencheLista;
                    
            }
            catch (Exception exp)
            {
                if (msg == null)
                {

                    throw new BeltaroException(exp.Message, null, 412);
                }

                throw new BeltaroException(msg, null, 412);
            }
        }

        /// <summary>
        /// Metodo utilizado para buscar a ATPV em pdf pela a placa.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="numeroCrv">numeroCrv.</param>
        /// <param name="renavam">renavam.</param>
        /// <param name="tipoCrv">tipoCrv.</param>
        /// <returns>base64 conteudo do pdf</returns>
        public string ATPVPorPlaca(int empresa, int revenda, string placa, string numeroCrv, string renavam, string tipoCrv)
        {
            // Spaces are stripped from the plate only for the Renave path; the São Paulo request
            // gets it unchanged.
            string placatrim = this._renaveModulo.TirarEspacos(placa);
            string conteudopdf;
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                // The São Paulo service returns a document envelope whose ArquivoBase64 holds the
                // PDF.
                conteudopdf = this.ConsultaDocumentoDataStock(empresa, revenda, "ATPVSaida", placa, numeroCrv, renavam, tipoCrv);
                conteudopdf = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesDocumento>(conteudopdf).ArquivoBase64;
            }
            else
            {
                // Renave takes plate and Renavam in the path and returns the PDF in PdfAtpvBase64.
                string localServico = "/api/pdf-atpv/" + placatrim + "/" + renavam;
                var request = new RestRequest(Method.GET);
                conteudopdf = this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda));
                conteudopdf = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesPDFAtpv>(conteudopdf).PdfAtpvBase64;
            }

            return conteudopdf;
        }

        /// <summary>
        /// Metodo utilizado para cancelar.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="usuario">usuario.</param>
        /// <param name="tipo">tipo.</param>
        /// <param name="placa">placa.</param>
        /// <param name="cpfOperadorResponsavel">cpfOperadorResponsavel.</param>
        /// <returns>Retorna mensagem</returns>
        public string Cancelar(int empresa, int revenda, int usuario, char tipo, string placa, string cpfOperadorResponsavel)
        {
            string retorno = null;
            DTO.Models.Veiculo.InformacoesVeiculoUsado veiculoUsado;

            // Authorizations are read with the authorization lookup. Entries and exits use
            // ObterInformacoesVeiculo with the matching tipo, where 'S' also refreshes the CRLV
            // first.
            if (tipo != 'A')
            {
                veiculoUsado = this.ObterInformacoesVeiculo(empresa, revenda, placa, tipo, "Veiculo não encontrado para cancelar");
            }
            else
            {
                veiculoUsado = this.ObterInformacoesVeiculoParaAutorizacaoTranferencia(empresa, revenda, placa);
            }

            // The invoice customer must exist; its first record supplies document, e-mail and
            // address for the cancellation body.
            DTO.Models.Veiculo.InformacoesSaidaDeEstoque clienteSaida = this._renaveModulo.ObterInformacoesClientePorCodigo(veiculoUsado.Cliente.Value).FirstOrDefault();

            if (clienteSaida == null)
            {
                throw new BeltaroException($"Nenhuma informação de cliente para o código {veiculoUsado.Cliente} foi encontrada");
            }

            // The cancellation model is rebuilt from the database rather than taken from the
            // caller, and each case hands it to the matching operation. A tipo outside E, S and A
            // leaves retorno null.
            switch (tipo)
            {
                case 'E':
                    // The entry cancellation uses the current time as its date and the odometer
                    // date from the ficha.
                    DTO.Models.Veiculo.EntradaUsadoModel entradaUsado = new ()
                    {
                        CpfOperador = this._renaveModulo.FormataCPF(cpfOperadorResponsavel),
                        Renavam = veiculoUsado.Renavam,
                        Placa = placa,
                        NumeroCrv = veiculoUsado.NumeroCrv,
                        TipoCrv = veiculoUsado.TipoCrv,
                        CodSegCrv = veiculoUsado.CodSegCrv,
                        TipoDocumento = clienteSaida.TipoDocumento,
                        Documento = clienteSaida.Documento,
                        Email = clienteSaida.Email,
                        DataEntradaSaida = DateTime.Now.ToString(),
                        DataHoraMedicaoHodometro = veiculoUsado.DataHoraMedHodometro.ToString(),
                        QuilometragemHodometro = veiculoUsado.QuilometragemHodometro,
                        ChaveNotaFiscal = veiculoUsado.ChaveNotaFiscal,
                        Valor = veiculoUsado.Valor,
                        Modelo = veiculoUsado.Modelo,
                        AnoFabricacao = veiculoUsado.AnoFabricacao,
                        AnoModelo = veiculoUsado.AnoModelo,
                    };
                    retorno = this.RealizarCancelamentoDaEntrada(empresa, revenda, entradaUsado);
                    break;

                case 'S':
                    // The exit cancellation carries the stock id, which the Renave path sends as
                    // EstoqueId.
                    DTO.Models.Veiculo.SaidaUsadoModel saidaUsado = new ()
                    {
                        CpfOperador = this._renaveModulo.FormataCPF(cpfOperadorResponsavel),
                        Renavam = veiculoUsado.Renavam,
                        Placa = placa,
                        NumeroCrv = veiculoUsado.NumeroCrv,
                        CodSegCrv = veiculoUsado.CodSegCrv,
                        TipoCrv = veiculoUsado.TipoCrv,
                        Valor = veiculoUsado.Valor,
                        TipoDocumento = clienteSaida.TipoDocumento,
                        Documento = clienteSaida.Documento,
                        Nome = clienteSaida.Nome,
                        Email = clienteSaida.Email,
                        Cep = this._renaveModulo.FormataCEP(clienteSaida.Cep),
                        Logradouro = clienteSaida.Logradouro,
                        Numero = clienteSaida.Numero,
                        Complemento = clienteSaida.Complemento,
                        Bairro = clienteSaida.Bairro,
                        Municipio = clienteSaida.Municipio,
                        UF = clienteSaida.Uf,
                        DataEntradaSaida = veiculoUsado.DataEntradaSaida.ToString(),
                        ChaveNotaFiscal = veiculoUsado.ChaveNotaFiscal,
                        IdRenave = veiculoUsado.IdRenave,
                    };
                    retorno = this.RealizarCancelamentoSaida(empresa, revenda, usuario, saidaUsado);
                    break;

                case 'A':
                    // The authorization cancellation carries no stock id; the Renave body
                    // identifies it by CNPJ and plate.
                    DTO.Models.Veiculo.SaidaUsadoModel autorizacao = new ()
                    {
                        CpfOperador = this._renaveModulo.FormataCPF(cpfOperadorResponsavel),
                        Renavam = veiculoUsado.Renavam,
                        Placa = placa,
                        NumeroCrv = veiculoUsado.NumeroCrv,
                        CodSegCrv = veiculoUsado.CodSegCrv,
                        TipoCrv = veiculoUsado.TipoCrv,
                        Valor = veiculoUsado.Valor,
                        TipoDocumento = clienteSaida.TipoDocumento,
                        Documento = clienteSaida.Documento,
                        Nome = clienteSaida.Nome,
                        Email = clienteSaida.Email,
                        Cep = this._renaveModulo.FormataCEP(clienteSaida.Cep),
                        Logradouro = clienteSaida.Logradouro,
                        Numero = clienteSaida.Numero,
                        Complemento = clienteSaida.Complemento,
                        Bairro = clienteSaida.Bairro,
                        Municipio = clienteSaida.Municipio,
                        UF = clienteSaida.Uf,
                        DataEntradaSaida = veiculoUsado.DataEntradaSaida.ToString(),
                        ChaveNotaFiscal = veiculoUsado.ChaveNotaFiscal,
                    };
                    retorno = this.CancelarAutorizacaoDeTranferencia(empresa, revenda, usuario, autorizacao);
                    break;
            }

            return retorno;
        }

        /// <summary>
        /// Metodo utilizado para realizar o envio da chave da nota fiscal.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="informacoesChaveNota">informacoesChaveNota.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarEnvioDaChaveNotaFiscal(int empresa, int revenda, DTO.Models.Veiculo.InformacoesChaveNotaFiscal informacoesChaveNota)
        {
            string strRetorno;
            // A null key is rejected before any call; an empty string passes this check.
            if (informacoesChaveNota.ChaveNotaFiscal == null)
            {
                throw new BeltaroException("Chave da nota não informada.");
            }

            try
            {
                if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
                {
                    // The São Paulo service wants the direction as a word: VENDA maps to saida,
                    // anything else to entrada.
                    string tipoEvento = "entrada";
                    if (informacoesChaveNota.Evento == "VENDA")
                    {
                        tipoEvento = "saida";
                    }

                    string localServico = "/api/NotaFiscal";
                    var request = new RestRequest(Method.POST);
                    request.AddJsonBody(new { Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda), ChaveNotaFiscal = informacoesChaveNota.ChaveNotaFiscal, Placa = informacoesChaveNota.Placa, TipoEvento = tipoEvento });
                    this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request);
                }
                else
                {
                    string localServico = "/api/notas-fiscais";
                    var request = new RestRequest(Method.POST);
                    // Renave takes the event name unchanged, together with the stock id.
                    request.AddJsonBody(new
                    {
                        ChaveNotaFiscal = informacoesChaveNota.ChaveNotaFiscal,
                        Evento = informacoesChaveNota.Evento,
                        EstoqueId = informacoesChaveNota.IdEstoque,
                    });
                    this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda));
                }
            }
            catch (Exception exp)
            {
                // On failure the key is saved under operation EC with status P, then the error is
                // rethrown as 412. IdEstoque must be set, since it is read with .Value.
                this.veiRenaveNotas.GravarChaveNota(empresa, revenda, informacoesChaveNota.IdEstoque.Value, informacoesChaveNota.Placa, "EC", informacoesChaveNota.Evento, informacoesChaveNota.ChaveNotaFiscal, "P");
                throw new BeltaroException(exp.Message, null, 412);
            }

            strRetorno = "Chave da Nota Enviada";
            return strRetorno;
        }

        /// <summary>
        /// Metodo utilizado para realizar o envio da ATPV.
        /// </summary>
        /// <param name="idRenave">id do renave.</param>
        /// <param name="foto">foto da atpv.</param>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="renavam">renavam.</param>
        /// <param name="tipoCrv">tipoCrv.</param>
        /// <param name="tipoAssinatura">tipoAssinatura.</param>
        /// <param name="numeroCrv">numeroCrv.</param>
        /// <param name="usuario">usuario.</param>
        /// <returns>Retorna mensagem</returns>
        public string RealizarEnvioATPV(int idRenave, IFormFile foto, int empresa, int revenda, string placa, string renavam, string tipoCrv, string tipoAssinatura, string numeroCrv, int usuario)
        {
            byte[] imagemBytes = null;
            if (foto != null && foto.Length > 0)
            {
                // The content type is upper-cased and tested by substring: image/jpeg passes,
                // application/pdf passes, image/png is rejected.
                string extencao = foto.ContentType.ToUpper();
                if (!extencao.Contains("JPEG") && !extencao.Contains("JPG") && !extencao.Contains("PDF"))
                {
                    throw new BeltaroException("O documento precisa esta no formato JPEG, JPG ou PDF.");
                }

                // The upload is copied into memory and sent as a Base64 string.
                var ms = new System.IO.MemoryStream();
                foto.CopyTo(ms);
                imagemBytes = ms.ToArray();
            }

            string imagebase64String = Convert.ToBase64String(imagemBytes);
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/ATPV";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda),
                    ConteudoPdfComAssinatura = imagebase64String,
                    Placa = placa,
                    TipoCrv = tipoCrv,
                    TipoAssinatura = tipoAssinatura,
                    NumeroCrv = numeroCrv,
                    Renavam = renavam,
                });
                this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request);
            }
            else
            {
                string localServico = "/api/atpv-assinatura-vendedor";
                var request = new RestRequest(Method.POST);
                // The Renave body puts the file under a property chosen by the signature type.
                // ObterInformacoesVeiculo derives that type from TipoCrv, and its two values match
                // these cases.
                switch (tipoAssinatura)
                {
                    case "PROPRIO_PUNHO_ATPV_PAPEL_MOEDA":
                        request.AddJsonBody(new { MetodoAssinatura = new { PdfAtpvComAssinatura = imagebase64String }, EstoqueId = idRenave });
                        break;
                    case "PROPRIO_PUNHO_ATPVE":
                        request.AddJsonBody(new { MetodoAssinatura = new { PdfAtpveComAssinatura = imagebase64String }, EstoqueId = idRenave });
                        break;
                }

                this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda));
            }

            // Both paths record today's date as the ATPV send date for the stock id and plate.
            this._renaveRelatorioModulo.AtualizaEnvioATPV(empresa, revenda, usuario, idRenave, placa, DateTime.Now.Date);
            return "ATPV Enviada";
        }

        /// <summary>
        /// Metodo utilizado para buscar o termo de entrada.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="idRenave">idRenave.</param>
        /// <param name="placa">placa.</param>
        /// <param name="numeroCRV">numeroCRV.</param>
        /// <param name="renavam">renavam.</param>
        /// <param name="tipoCRV">tipoCRV.</param>
        /// <returns>Retorna base 64</returns>
        public string TermoDeEntrada(int empresa, int revenda, int idRenave, string placa, string numeroCRV, string renavam, string tipoCRV)
        {
            string termoBase64;
            // São Paulo dealers fetch the term by plate and CRV data through
            // ConsultaDocumentoDataStock; Renave fetches it by stock id.
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                termoBase64 = this.ConsultaDocumentoDataStock(empresa, revenda, "TermoEntrada", placa, numeroCRV, renavam, tipoCRV);
                termoBase64 = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesDocumento>(termoBase64).ArquivoBase64;
            }
            else
            {
                string localServico = $"/api/estoques/{idRenave}/termo-entrada-estoque";
                var request = new RestRequest(Method.GET);
                termoBase64 = this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda));
                termoBase64 = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesTermo>(termoBase64).PdfBase64;
            }

            return termoBase64;
        }

        /// <summary>
        /// Metodo utilizado para buscar o termo de Saida.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="idRenave">idRenave.</param>
        /// <param name="placa">placa.</param>
        /// <param name="numeroCRV">numeroCRV.</param>
        /// <param name="renavam">renavam.</param>
        /// <param name="tipoCRV">tipoCRV.</param>
        /// <returns>Retorna base 64</returns>
        public string TermoDeSaida(int empresa, int revenda, int idRenave, string placa, string numeroCRV, string renavam, string tipoCRV)
        {
            string termoBase64;
            // Same split as TermoDeEntrada, with the exit-term type and endpoint.
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                termoBase64 = this.ConsultaDocumentoDataStock(empresa, revenda, "TermoSaida", placa, numeroCRV, renavam, tipoCRV);
                termoBase64 = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesDocumento>(termoBase64).ArquivoBase64;
            }
            else
            {
                string localServico = $"/api/estoques/{idRenave}/termo-saida-estoque";
                var request = new RestRequest(Method.GET);
                termoBase64 = this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda));
                termoBase64 = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesTermo>(termoBase64).PdfBase64;
            }

            return termoBase64;
        }

        /// <summary>
        /// Metodo utilizado para buscar o CRLV na api Renave.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="renavam">renavam.</param>
        /// <param name="gravar">gravar na base.</param>
        /// <param name="verificaErro">verificaErro.</param>
        /// <returns>Retorna base 64 do doc</returns>
        public string CRLV(int empresa, int revenda, string placa, string renavam, bool gravar = false, bool verificaErro = true)
        {
            string base64Documento;
            // São Paulo dealers post CNPJ, plate and Renavam; Renave takes plate and Renavam in
            // the path.
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/CRLVe";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new { Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda), Placa = placa, Renavam = renavam });
                base64Documento = this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request, false, verificaErro);
                base64Documento = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesCRVDataStock>(base64Documento).PdfBase64;
            }
            else
            {
                string localServico = "/api/crlve/" + placa + "/" + renavam;
                var request = new RestRequest(Method.GET);
                base64Documento = this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda), false);
                base64Documento = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InformacoesCRV>(base64Documento).PdfBase64;
            }

            // With gravar set, the PDF is stored through GravarDocumento under the label CRLV;
            // GravacaoCRLV uses this.
            if (gravar)
            {
                this._renaveModulo.GravarDocumento(empresa, revenda, placa, base64Documento, "CRLV");
            }

            return base64Documento;
        }

        /// <summary>
        /// Metodo utilizado para buscar o codigo de Segurança.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        /// <param name="renavam">renavam.</param>
        /// <returns>Retorna base 64 do doc</returns>
        public string CodigoDeSeguranca(int empresa, int revenda, string placa, string renavam)
        {
            string termoBase64;
            DTO.Models.Veiculo.InFormacoesCodigoDeSeguranca dadosPdf;
            // Both services return the PDF and the CRV number in the same model.
            if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
            {
                string localServico = "/api/PdfCodigoSegurancaCrlv";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new { Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda), Placa = placa, Renavam = renavam });
                dadosPdf = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InFormacoesCodigoDeSeguranca>(this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request));
                termoBase64 = dadosPdf.PdfCodigoSegurancaCrvBase64;
            }
            else
            {
                string localServico = $"/api/crlve/{placa}/{renavam}/pdf-codigo-seguranca-crv";
                var request = new RestRequest(Method.GET);
                dadosPdf = JsonConvert.DeserializeObject<DTO.Models.Veiculo.InFormacoesCodigoDeSeguranca>(this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda)));
                termoBase64 = dadosPdf.PdfCodigoSegurancaCrvBase64;
            }

            // The local CRV data is read to compare its number with the one in the response.
            var informacoesVeiculoUsado = this.ObterInformacoesBasicaVeiculo(placa);
            string diretorioRenave = this.gerRevendaModulo.ObterDiretorioRenave(empresa, revenda);

            // Without a configured Renave directory nothing is written to the ficha, and the PDF
            // is only returned.
            if (!string.IsNullOrEmpty(diretorioRenave))
            {
                char[] charsToTrim = { '\\', ' ' };
                string localPdf = diretorioRenave.TrimEnd(charsToTrim);
                // Text is extracted only when the local CRV number differs from the returned one.
                // A missing ficha row gives null through ?., which counts as different when the
                // response has a number.
                if (informacoesVeiculoUsado?.NumeroCrv != dadosPdf.NumeroCrv)
                {
                    // The PDF is written to a fixed file name in the directory, overwritten on
                    // each call, and then read back by path.
                    using (System.IO.FileStream stream = System.IO.File.Create(localPdf + "\\arquivo_temporario.pdf"))
                    {
                        byte[] pdfBytes = Convert.FromBase64String(dadosPdf.PdfCodigoSegurancaCrvBase64);
                        stream.Write(pdfBytes, 0, pdfBytes.Length);
                    }

                    // The text of every page is concatenated; iTextSharp numbers pages from 1.
                    PdfReader leitor = new (localPdf + "\\arquivo_temporario.pdf");
                    string codigoSegurança = string.Empty;
                    for (int i = 1; i <= leitor.NumberOfPages; i++)
                    {
                        codigoSegurança += PdfTextExtractor.GetTextFromPage(leitor, i);
                    }

                    leitor.Close();

                    // The security code is the first run of digits in the 12 characters after the
                    // label NÚMERO DE SEGURANÇA DO CRV. If the label is missing, index 1 of the
                    // split does not exist and the call throws.
                    var codSegCrv = codigoSegurança.Split("NÚMERO DE SEGURANÇA DO CRV")[1].Substring(0, 12).Match(@"\d+").Value;

                    // The security code is written first, then the CRV number from the response,
                    // both keyed by plate.
                    this.AtualizaCodSegCRVRenaveUsadoFichaSeguimento(codSegCrv, placa);
                    this.AtualizaCodCRVRenaveUsadoFichaSeguimento(dadosPdf.NumeroCrv, placa);
                }
            }

            return termoBase64;
        }

        /// <summary>
        /// Metodo utilizado para buscar o Documento na DataStock.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="tipo">tipo.</param>
        /// <param name="placa">placa.</param>
        /// <param name="renavam">renavam.</param>
        /// <param name="tipoCRV">tipoCRV.</param>
        /// <param name="numeroCRV">numeroCRV.</param>
        /// <returns>Retorna string</returns>
        public string ConsultaDocumentoDataStock(int empresa, int revenda, string tipo, string placa, string numeroCRV, string renavam, string tipoCRV)
        {
            // Returns the raw JSON; callers parse it into InformacoesDocumento themselves.
            string localServico = "/api/ConsultaDocumento";
            var request = new RestRequest(Method.POST);
            request.AddJsonBody(new { Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda), NumeroCrv = numeroCRV, Placa = placa, Renavam = renavam, TipoCrv = tipoCRV, Tipo = tipo });
            return this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request);
        }

        /// <summary>
        /// Metodo utilizado para cadastrar o estabelecimento na dataStock.
        /// </summary>
        /// <param name="estabelecimentoData">estabelecimentoData.</param>
        /// <returns>Retorna string</returns>
        public string CadastrarEstabelecimentoNaDataStock(DTO.Models.Veiculo.EstabelecimentoDataStock estabelecimentoData)
        {
            try
            {
                string retornoFinal = "Estabelecimento Cadastrado/ ";
                // Dealer data comes from the revenda record, while phone and CEP come from the
                // first customer record with the dealer's CNPJ.
                var buscaInformacoesRevenda = this.gerRevendaModulo.ObterInformacoesRevenda(estabelecimentoData.Empresa, estabelecimentoData.Revenda);
                var informacoesGerRevenda = this._renaveModulo.ObterInformacoesClientePorDocumento(buscaInformacoesRevenda.Cnpj)[0];
                var informacoesUsuario = this._renaveModulo.ObterInformacoesUsuario(estabelecimentoData.Operador);
                // The partner id depends on the environment, chosen in RenaveModulo.
                int idParceiroDataStock = this._renaveModulo.EscolheIdParceiroDataStockPorAmbiente(estabelecimentoData.Empresa, estabelecimentoData.Revenda);
                string localServico = "/api/Estabelecimento";
                var request = new RestRequest(Method.POST);
                request.AddJsonBody(new
                {
                    Tipo = "CONCESSIONARIA",
                    Cnpj = this._renaveModulo.FormataCNPJ(buscaInformacoesRevenda.Cnpj),
                    Nome = buscaInformacoesRevenda.NomeFantasia,
                    RazaoSocial = buscaInformacoesRevenda.RazaoSocial,
                    Email = this._renaveModulo.InformacoesEMAILEmpresa(estabelecimentoData.Empresa, estabelecimentoData.Revenda),
                    Telefone = informacoesGerRevenda.Telefone,
                    Cep = this._renaveModulo.FormataCEP(informacoesGerRevenda.Cep),
                    CodigoMunicipioIBGE = buscaInformacoesRevenda.Cidade,
                    Uf = buscaInformacoesRevenda.Uf,
                    Logradouro = buscaInformacoesRevenda.Endereco,
                    Numero = buscaInformacoesRevenda.Nro.ToString(),
                    Complemento = buscaInformacoesRevenda.Complemento,
                    Bairro = buscaInformacoesRevenda.Bairro,
                    CpfGestorCertificado = this._renaveModulo.FormataCPF(informacoesUsuario.Documento),
                    Nome2 = informacoesUsuario.Nome,
                    Email2 = informacoesUsuario.Email,
                    Telefone2 = informacoesGerRevenda.Telefone,
                    EstabelecimentoHomologadoSERPRO = true,
                    ParceiroId = idParceiroDataStock,
                });
                // After registration the operator is saved with the integration on, then the
                // certificate is sent. The returned text joins both results.
                this._renaveModulo.RequestDataStock(estabelecimentoData.Empresa, estabelecimentoData.Revenda, localServico, request, true);

                this.AtualizaOperadorDataStock(estabelecimentoData.Empresa, estabelecimentoData.Revenda, estabelecimentoData.Operador);

                DTO.Models.Veiculo.AtualizaCertificadoDataStock atualiza = new ()
                {
                    Empresa = estabelecimentoData.Empresa,
                    Revenda = estabelecimentoData.Revenda,
                };

                string retornoCertificado = this.EnviarCertificadoParaDataStock(atualiza);
                return retornoFinal + retornoCertificado;
            }
            catch (Exception exp)
            {
                // Errors are returned as text, not thrown. If the dealer is already registered,
                // the operator is still saved and the integration turned on; any other error turns
                // it off.
                if (exp.Message.Contains("Estabelecimento já cadastrado"))
                {
                    this.AtualizaOperadorDataStock(estabelecimentoData.Empresa, estabelecimentoData.Revenda, estabelecimentoData.Operador);
                }
                else
                {
                    this.AtualizaUtilizaIntegracaoDataStock(estabelecimentoData.Empresa, estabelecimentoData.Revenda);
                }
                return exp.Message;
            }
        }

        /// <summary>
        /// Metodo utilizado para enviar o certificado para a data stock.
        /// </summary>
        /// <param name="atualiza">atualiza.</param>
        /// <returns>Retorna string</returns>
        public string EnviarCertificadoParaDataStock(DTO.Models.Veiculo.AtualizaCertificadoDataStock atualiza)
        {
            try
            {
                string localServico = "/api/Certificado";
                string retornoFinal = "Certificado Enviado";
                var informacoes = this._renaveModulo.BuscaCertificado(atualiza.Empresa, atualiza.Revenda);
                // Both certificate path and password must be set. The file is read from disk, the
                // password decrypted, and both are sent with the dealer CNPJ. Any failure comes
                // back as the message text.
                if (!string.IsNullOrEmpty(informacoes.PasswordCertificado) && !string.IsNullOrEmpty(informacoes.PathCertificado))
                {
                    string certificadoEmBase64 = Convert.ToBase64String(System.IO.File.ReadAllBytes(informacoes.PathCertificado));
                    string certificadoSenha = BeltaroUtilsComponentes.DeCript(informacoes.PasswordCertificado);
                    var request = new RestRequest(Method.POST);
                    request.AddJsonBody(new { Cnpj = this.gerRevendaModulo.ObterCnpj(atualiza.Empresa, atualiza.Revenda), Senha = certificadoSenha, CertificadoEmBase64 = certificadoEmBase64 });
                    this._renaveModulo.RequestDataStock(atualiza.Empresa, atualiza.Revenda, localServico, request, true);
                }
                else
                {
                    retornoFinal = "Dados do Certificado não informado.";
                }

                return retornoFinal;
            }
            catch (Exception exp)
            {
                return exp.Message;
            }
        }

        /// <summary>
        /// Metodo utilizado para buscar os dados da transferencia estabelecimento para estabelecimento na renave.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa</param>
        /// <param name="estadoAutorizacao">estado da autorização</param>
        /// <param name="verificaErro">verificaErro.</param>
        /// <returns>Retorna string</returns>
        public List<DTO.Models.Veiculo.RetornoDadosTransferenciaModel> ConsultarDadosTransferencia(int empresa, int revenda, string placa, string estadoAutorizacao, bool verificaErro = true)
        {
            string localServico = "/api/autorizacoes-transferencias";
            var requestRenave = new RestRequest(Method.GET);
            requestRenave.AddParameter("placa", placa);
            requestRenave.AddParameter("estadoAutorizacao", estadoAutorizacao);
            // This call goes to Renave only; there is no São Paulo branch.
            var retorno1 = this._renaveModulo.RequestRenave(empresa, revenda, localServico, requestRenave, this._renaveModulo.CarregarCertificado(empresa, revenda), verificaErro);
            var informacoes = JsonConvert.DeserializeObject<List<DTO.Models.Veiculo.RetornoDadosTransferenciaModel>>(retorno1);
            var novaListaDeTransferencias = new List<DTO.Models.Veiculo.RetornoDadosTransferenciaModel>();
            // Entries without a plate are dropped.
            foreach (var item in informacoes)
            {
                if (item.PlacaVeiculo != null)
                {
                    novaListaDeTransferencias.Add(item);
                }
            }

            return novaListaDeTransferencias;
        }

        /// <summary>
        /// Metodo utilizado para buscar o CRLV na api Renave e grava na base.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        /// <param name="placa">placa.</param>
        public void GravacaoCRLV(int empresa, int revenda, string placa = null)
        {
            var pesquisaEstoque = this.IniciaPesquisaEstoque(placa);
            // verificaErro is passed as false, and a null result, meaning no entries, is skipped.
            List<DTO.Models.Veiculo.MostrarEstoque> consulta = this.ConsultaEstoque(empresa, revenda, pesquisaEstoque, false);
            if (consulta != null)
            {
                foreach (var item in consulta)
                {
                    try
                    {
                        // The security code call may update CRV data on the ficha. Non-São Paulo
                        // dealers also fetch and store the CRLV when none is stored for the plate.
                        _ = this.CodigoDeSeguranca(empresa, revenda, item.Placa, item.Renavam);
                        if (!this.VerificaSeEstadoESaoPaulo(empresa, revenda) && !this._renaveModulo.VerificaSeExisteDocumento(item.Placa, "CRLV"))
                        {
                            _ = this.CRLV(empresa, revenda, item.Placa, item.Renavam, true, false);
                        }
                    }
                    catch (System.Exception exp)
                    {
                        // When a single plate was requested, its errors are swallowed so the
                        // caller's lookup continues. In a full-stock run the first error stops the
                        // loop, with the plate in the message.
                        if (string.IsNullOrEmpty(placa))
                        {
                            throw new BeltaroException("Erro:" + exp.Message + " Placa:" + item.Placa, null, 412);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metodo utilizado para Enviar Chave da Nota de Transferencia.
        /// </summary>
        /// <param name="empresa">empresa.</param>
        /// <param name="revenda">revenda.</param>
        public void EnviaChaveDaNotaTransferencia(int empresa, int revenda)
        {
            // Each pending key is sent to the service that matches the dealer's state.
            var informacoesEnvioChaveNota = this.veiRenaveNotas.ObterNotaEnvioChavePendente(empresa, revenda);
            foreach (var item in informacoesEnvioChaveNota)
            {
                try
                {
                    if (this.VerificaSeEstadoESaoPaulo(empresa, revenda))
                    {
                        string tipoEvento = "entrada";
                        if (item.Evento == "VENDA")
                        {
                            tipoEvento = "saida";
                        }

                        string localServico = "/api/NotaFiscal";
                        var request = new RestRequest(Method.POST);
                        request.AddJsonBody(new { Cnpj = this.gerRevendaModulo.ObterCnpj(empresa, revenda), ChaveNotaFiscal = item.Chave, Placa = item.Placa, TipoEvento = tipoEvento });
                        this._renaveModulo.RequestDataStock(empresa, revenda, localServico, request);
                    }
                    else
                    {
                        string localServico = "/api/notas-fiscais";
                        var request = new RestRequest(Method.POST);
                        request.AddJsonBody(new { ChaveNotaFiscal = item.Chave, Evento = item.Evento, EstoqueId = item.IdRenave });
                        this._renaveModulo.RequestRenave(empresa, revenda, localServico, request, this._renaveModulo.CarregarCertificado(empresa, revenda));
                    }

                    // EF rows, saved by RealizarTransferenciaEntreFiliais, also update the plate
                    // situation through the notes module.
                    if (item.TipoOperacao == "EF")
                    {
                        this.veiRenaveNotas.AtualizarSituacao(item.Placa);
                    }

                    // A sent key is marked E. A failed one is marked F and the loop stops with a
                    // 412 error, leaving later keys untouched.
                    this.veiRenaveNotas.AtualizarEnvioChaveNota(item.IdEnvio, "E");
                }
                catch (System.Exception exp)
                {
                    this.veiRenaveNotas.AtualizarEnvioChaveNota(item.IdEnvio, "F");
                    throw new BeltaroException("Erro:" + exp.Message + " Placa:" + item.Placa, null, 412);
                }
            }
        }

        /// <summary>
        /// Metodo utilizado para gerar o relatorio do espelho Demostrativo.
        /// </summary>
        /// <param name="espelhoDemostrativo">espelhoDemostrativo.</param>
        /// <returns>Retorna Relatorio</returns>
        public byte[] RelatorioEspelhoDemostrativo(DTO.Models.Veiculo.EspelhoDemostrativoModel espelhoDemostrativo)
        {
            // Tipo 'E' is used because only the entry lookup selects NotaFiscal and Serie.
            var informacoes = this.ObterInformacoesVeiculo(espelhoDemostrativo.Empresa, espelhoDemostrativo.Revenda, espelhoDemostrativo.Placa, 'E', "Veiculo não encontrado para gerar o Demostrativo.");
            var clienteInformacoes = this._renaveModulo.ObterInformacoesClientePorCodigo(informacoes.Cliente.Value);

            if (clienteInformacoes.Count == 0)
            {
                throw new BeltaroException("Cliente não encontrado para gerar o Demostrativo.");
            }

            // The boleto fields come from the request, not from the database.
            DTO.Models.Veiculo.RelatorioEspelhoDemostrativoModel inform = new ()
            {
                Chassi = informacoes.Chassi,
                Chave = informacoes.ChaveNotaFiscal,
                CodVeiculo = informacoes.Veiculo,
                Estado = this.gerRevendaModulo.ObterEstado(espelhoDemostrativo.Revenda, espelhoDemostrativo.Empresa, null),
                IdRenave = informacoes.IdRenave.ToString(),
                NotaFiscal = informacoes.NotaFiscal,
                Placa = informacoes.Placa,
                Proprietario = clienteInformacoes[0].Nome,
                Serie = informacoes.Serie,
                DtaVencimento = espelhoDemostrativo.DataBoleto,
                CodBarra = espelhoDemostrativo.CodigoBarras,
                Valor = espelhoDemostrativo.ValorBoleto,
            };

            // The report module builds the document from this model, and the byte array it returns
            // is passed straight back.
            RelatorioEspelhoDemostrativoModulo relatorio = new (inform);

            return relatorio.GeraRelatorio();
        }
    }
}
