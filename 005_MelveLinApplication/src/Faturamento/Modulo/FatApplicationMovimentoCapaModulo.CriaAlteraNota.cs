using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.Faturamento.Modulo
{
	public partial class FatApplicationMovimentoCapaModulo : BaseModulo
	{
		/// <summary>
		/// Creates the incoming invoice when tipo is 'I' and alters it when tipo is 'A'. Any other
		/// value runs the checks but writes nothing and returns an empty message. Every validation
		/// failure is raised as BeltaroException with code 412.
		/// </summary>
		public ManipulaNotaEntradaResult CriaAlteraNotaEntrada(ManipulaNotaEntradaModel model, FatMovimentoCapaBaseModel modelOriginal, char tipo = 'I')
		{
			var dataEntrada = DateTime.Now.Date;
			var contato = new CacContatoModulo();
			var pecParametroModulo = new PecParametroModulo();
			var funcoes = new FuncoesGerais();
			var existeNota = "";
			var pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(model.RegistroAtual.Empresa, model.RegistroAtual.Revenda);

			// A new note always starts with zero discounts, road transport (1) and today's date as
			// both issue and entry date, whatever the caller sent.
			if (tipo == 'I')
			{
				model.RegistroAtual.Valdesconto = 0;
				model.RegistroAtual.ValdescontoMo = 0;
				model.RegistroAtual.DtaDocumento = dataEntrada;
				model.RegistroAtual.DtaEntradaSaida = dataEntrada;
				model.RegistroAtual.ViaTransporte = 1;
			}

			// A data de emissão sendo do mês anterior em dias com a data de entrada do documento 
			if (model.Modalidade == 'T' || model.Modalidade == 'C')
				FatMovimentoCapaModulo.ValidaDiasNotaRetroativa(model.RegistroAtual.Empresa, model.RegistroAtual.Revenda, model.RegistroAtual.DtaDocumento, model.RegistroAtual.DtaEntradaSaida, model.RegistroAtual.Modalidade);
			else
			{
				if (model.RegistroAtual.Status != 'A')
				{
					dataEntrada = model.RegistroAtual.DtaEntradaSaida;
					dataEntrada.Date.DecodeDate(out int ano, out int mes, out int dia);
					dataEntrada = DateTime.Now;
					dataEntrada.Date.DecodeDate(out int ano2, out int mes2, out int dia2);
					if ((mes != mes2 || ano != ano2) && model.Modalidade != 'U')
						throw new BeltaroException("Mês e Ano de Entrada do Documento devem coincidir com Mês e Ano de Processamento.", null, 412);
				}
			}
			// This check runs for inserts and alterations alike, and only the date part is
			// compared, so an entry on the same day as issue is accepted.
			if (model.RegistroAtual.DtaEntradaSaida.Date < model.RegistroAtual.DtaDocumento.Date)
				throw new BeltaroException("Data de Entrada do Documento não pode ser menor que Data de Emissão.", null, 412);

			if (tipo == 'I')
			{
				if (!model.RegistroAtual.Cliente.HasValue)
					throw new BeltaroException("Necessário informar fornecedor.", null, 412);
				// When the note is printed by the dealership, its number comes from the contact
				// record. A new contact is created first when none was given, which needs the
				// department and the contact parameters of the parts module.
				if (model.ImprimeNota)
				{
					long contatoNovoFromModel;
					if (!model.RegistroAtual.Departamento.HasValue)
						throw new BeltaroException("Necessário informar todos os parâmetros do programa.", null, 412);

					if (!model.RegistroAtual.Contato.HasValue)
					{
						var novoContato = contato.NovoContato(
							"F",
							"NOTA FISCAL ENTRADA",
							"P",
							"E",
							model.RegistroAtual.Departamento.Value,
							pecParametroModel.TipoContato.GetValueOrDefault(),
							pecParametroModel.SubTipoContato.GetValueOrDefault(),
							model.UsuarioAplicacao,
							model.UsuarioAplicacao,
							model.RegistroAtual.Cliente.GetValueOrDefault(),
							pecParametroModel.FormaContato.GetValueOrDefault(),
							pecParametroModel.OrigemTrafego,
							model.RegistroAtual.Empresa,
							model.RegistroAtual.Revenda
						);
						model.RegistroAtual.Contato = novoContato;
						contatoNovoFromModel = model.RegistroAtual.Contato.GetValueOrDefault();
					}
					else
					{
						contatoNovoFromModel = model.RegistroAtual.Contato.GetValueOrDefault();
					}

					// The contact number becomes the invoice number, and the series is taken from
					// the model instead of the supplier's document.
					model.RegistroAtual.Contato = contatoNovoFromModel;
					model.RegistroAtual.NumeroNotaFiscal = contatoNovoFromModel;
					model.RegistroAtual.SerieNotaFiscal = model.SerieNota;
					model.RegistroAtual.NumeroNotaFiscal = contatoNovoFromModel;
				}
				else
				{
					// A supplier's note needs its own series. Its number is checked with the
					// current counter against notes already stored for the same supplier.
					if (string.IsNullOrEmpty(model.RegistroAtual.SerieNotaFiscal))
						throw new BeltaroException("[Erro 2236] Necessário informar o número e série da Nota Fiscal.", null, 412);
					// Verifica se ja existe uma nota fiscal do mesmo fornecedor com o mesmo número

					var Sql = @"select NUMERO_NOTA_FISCAL 
                         from FAT_MOVIMENTO_CAPA 
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                          and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                          and TIPO_TRANSACAO = :TipoTransacao
                          and CLIENTE = :Cliente
						  and CONTADOR = :Contador ";

					existeNota = DbContext.ObterScalar<string>(Sql, model.RegistroAtual);
					if (!string.IsNullOrEmpty(existeNota))
						throw new BeltaroException("Combinação de Número de Nota Fiscal, Fornecedor e Contador já Cadastrada.", null, 412);
				}
				var contadorResult = -1;
				long operacao;
				int fatoperacao;
				// Each pass raises Contador by one, starting at 0, and stops once no note with the
				// same number, series, transaction type, supplier and counter is found, or once
				// Contador reaches 99999. For example, if counters 0 and 1 are taken, the loop
				// runs three times and the note is saved with Contador 2.
				do
				{
					var query = @"select NUMERO_NOTA_FISCAL 
                         from FAT_MOVIMENTO_CAPA 
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                          and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                          and TIPO_TRANSACAO = :TipoTransacao
                          and CLIENTE = :Cliente
						  and CONTADOR = :Contador";

					contadorResult++;
					model.RegistroAtual.Contador = contadorResult;

					existeNota = DbContext.ObterScalar<string>(query, model.RegistroAtual);

					// Both numbers are fetched again on every pass, so each pass reserves a new
					// GER_OPERACAO and FAT_OPERACAO number. Only the numbers from the last pass
					// are copied onto the note after the loop.
					operacao = funcoes.BuscaProximoNumero(model.RegistroAtual.Empresa, model.RegistroAtual.Revenda, "GER_OPERACAO", "OPERACAO");
					fatoperacao = funcoes.BuscaProximoNumero(model.RegistroAtual.Empresa, model.RegistroAtual.Revenda, "FAT_OPERACAO", "OPERACAO");

					// The two operation records are committed together. If either insert fails,
					// both are rolled back and the exception reaches the caller before the note
					// itself is written.
					var transaction = DbContext.IniciaTransacao();

					try
					{
						// Cria Registro para Operação
						var rGerOperacao = new GerOperacaoModulo(DbContext);
						var caminhoGerOperacao = new GerOperacaoModel
						{
							Empresa = model.RegistroAtual.Empresa,
							Revenda = model.RegistroAtual.Revenda,
							Operacao = operacao,
							DtaOperacao = DateTime.Now.Date,
							DesOperacao = "NOTA FISCAL DE ENTRADA",
							Usuario = model.UsuarioAplicacao
						};
						rGerOperacao.CriaRegistroGerOperacao((caminhoGerOperacao), transaction);
						// Cria Registro para Fat_Operacao
						var fatOperacao = new FatOperacaoModulo(DbContext);
						fatOperacao.CriaRegistroFatOperacao((new FatOperacaoModel
						{
							Empresa = model.RegistroAtual.Empresa,
							Revenda = model.RegistroAtual.Revenda,
							Operacao = fatoperacao,
							DtaOperacao = DateTime.Now.Date
						}), transaction);
						DbContext.CommitTransaction(transaction);
					}
					catch
					{
						DbContext.RollbackTransaction(transaction);
						throw;
					}
				} while (!string.IsNullOrEmpty(existeNota) && contadorResult < 99999);

				model.RegistroAtual.Operacao = operacao;
				model.RegistroAtual.Fatoperacao = fatoperacao;
				model.RegistroAtual.Contador = contadorResult;
				model.RegistroAtual.Usuario = model.UsuarioAplicacao;
				model.RegistroAtual.Status = 'A';
				// Modality 'V' is used when the caller gives none. Any integration flag other than
				// 'S' or 'N' is forced to 'S'.
				model.RegistroAtual.Modalidade = model.Modalidade.GetValueOrDefault('V');

				if (!new[] { 'S', 'N' }.Contains(model.RegistroAtual.IntegracaoLivroFiscal.GetValueOrDefault()))
					model.RegistroAtual.IntegracaoLivroFiscal = 'S';
				if (!new[] { 'S', 'N' }.Contains(model.RegistroAtual.IntegraSpedPisCofins.GetValueOrDefault()))
					model.RegistroAtual.IntegraSpedPisCofins = 'S';

				// 'C' marks a note printed here and 'E' a supplier's note, so the later cancel
				// path can tell them apart.
				if (model.ImprimeNota)
					model.RegistroAtual.Cancelar = 'C';
				else
					model.RegistroAtual.Cancelar = 'E';
			}
			else
			{
				if (tipo == 'A')
				{
					if (!model.RegistroAtual.IntegraSpedPisCofins.HasValue)
						model.RegistroAtual.IntegraSpedPisCofins = 'S';

					if (!model.RegistroAtual.IntegracaoLivroFiscal.HasValue)
						model.RegistroAtual.IntegracaoLivroFiscal = 'S';
				}

				// Closed ('F') and cancelled ('C') notes refuse every change, including a repeated
				// insert path.
				if (model.RegistroAtual.Status == 'F' || model.RegistroAtual.Status == 'C')
					throw new BeltaroException("Não é possivel alterar uma Nota com situação Fechada, ou Cancelada!", null, 412);
			}

			// The supplier and department are written to the contact before the note itself is
			// saved, except in the factory module.
			if (!model.ModuloFabrica)
				contato.AlteraClienteDepartamentoContato(model.RegistroAtual.Empresa, model.RegistroAtual.Revenda, model.RegistroAtual.Contato.GetValueOrDefault(), model.RegistroAtual.Departamento.GetValueOrDefault(), model.RegistroAtual.Cliente.GetValueOrDefault());

			if (tipo == 'I' || tipo == 'A')
			{
				if (tipo == 'A')
				{
					// An alteration needs the original key to still exist, because the update is
					// matched against modelOriginal.
					if (FatMovimentoCapaModulo.ObterRegistroFatMovimentoCapa(modelOriginal) == null)
					{
						throw new BeltaroException("Nenhuma Nota de Entrada encontrada!", null, 412);
					}
				}

			}

			var mensagemRetorno = "";


			if (tipo == 'I')
			{
				FatMovimentoCapaModulo.CriaRegistroFatMovimentoCapa(model.RegistroAtual);
				mensagemRetorno = string.Format("{0} inserido(a) com sucesso!", "Nota de Entrada");
			}
			else if (tipo == 'A')
			{
				FatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(model.RegistroAtual, modelOriginal);
				mensagemRetorno = string.Format("{0} alterado com sucesso!", "Nota de Entrada");
			}


			return new ManipulaNotaEntradaResult { NumeroNotaFiscal = model.RegistroAtual.NumeroNotaFiscal, SerieNotaFiscal = model.RegistroAtual.SerieNotaFiscal, TipoTransacao = model.RegistroAtual.TipoTransacao, Contador = model.RegistroAtual.Contador, MensagemRetorno = mensagemRetorno };

		}

		/// <summary>
		/// Atualiza os itens da nota com o código fiscal, o código de tributação e a margem de lucro corretos
		/// </summary>
		public void TrocaCFOCodTributacao(FatMovimentoCapaDadosModel consulta, FatMovimentoCapaBaseModel dadosOriginal)
		{
			//Busca itens da nota
			var MovimentoItemModulo = new FatMovimentoItemModulo();
			var itensDaNota = MovimentoItemModulo.ItensEntradaSimplificado(
				dadosOriginal.Empresa, dadosOriginal.Revenda, dadosOriginal.NumeroNotaFiscal, dadosOriginal.SerieNotaFiscal, dadosOriginal.TipoTransacao, dadosOriginal.Contador);

			//Busca persitencia da nota para ser possivel ver se a transacao e devolucao
			var transacaoModulo = new FatTipoTransacaoModulo();
			var notaPersistencia = transacaoModulo.ObterRegistroFatTipoTransacao(consulta.TipoTransacao);

			//Executa alteracoes no banco de dados
			if (itensDaNota.Any())
			{
				var transaction = DbContext.IniciaTransacao();
				var rPecItemEstoque = new PecItemEstoqueModulo(DbContext);
				var funcoesGerais = new FuncoesGerais(DbContext);
				var gerRevendaModulo = new GerRevendaModulo(DbContext);

				var uf = gerRevendaModulo.ObterUF(consulta.Empresa, consulta.Revenda, transaction);

				var fatMovimentoItemModulo = new FatMovimentoItemModulo(DbContext);
				try
				{
					foreach (var it in itensDaNota)
					{
						//Busca situacao fiscal item
						var item = rPecItemEstoque.GetPecItemEstoque(it.Empresa, it.ItemEstoque, transaction);

						var situacaoFiscal = item.PosicaoFiscal;
						var itemDeFabrica = item.ItemDeFabrica;
						var codigoTributacao = 0;
						// Pega o codigo tributacao
						if (notaPersistencia.Tipo == 'E' && notaPersistencia.SubtipoTransacao == 'D')
							codigoTributacao = item.CodigoTributacaoS;
						else
							codigoTributacao = item.CodigoTributacaoE;

						// Busca o codigo tributao
						var cod = codigoTributacao;
						var codFis = funcoesGerais.RetornaCodTributacao(
							consulta.Empresa, consulta.Revenda, consulta.TipoTransacao, cod, consulta.Cliente.GetValueOrDefault(0), null, 0, transaction);

						// Pega a CFOP
						var cfop = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(consulta.Empresa, consulta.Revenda, uf, consulta.TipoTransacao, consulta.Cliente.GetValueOrDefault(0), cod, "P"
							, "", situacaoFiscal);
						// -1 means no CFOP reference was found for this item. The whole loop is
						// rolled back, so no item of the note is left half updated.
						if (cfop == -1)
							throw new BeltaroException("Não foram encontradas operações fiscais para esta situação. \r\n\r\nA referência deve ser cadastrada em [Faturamento - Cadastros - Referência Código Fiscal Operação] ou [Faturamento - Cadastros - Ref. NCM x Cód. Trib x CFOP]. Não para este fornecedor escolhido!", null, 412);

						// Pega o Percentual
						var perc = FuncoesGerais.BuscaPercMargemLucro(consulta.Empresa, consulta.Revenda, consulta.Cliente.GetValueOrDefault(0), cod, consulta.TipoTransacao, uf, situacaoFiscal, itemDeFabrica.ToString());

						// Alteracoes que Estava no INT_GERAL : PROCEDURE ALTERA_CFO_COD_TRIBUTACAO
						fatMovimentoItemModulo.AtualizaMargemLucroItem(consulta.Empresa, consulta.Revenda, consulta.NumeroNotaFiscal, consulta.SerieNotaFiscal, consulta.TipoTransacao, consulta.Contador, it.Ordem, it.ItemEstoque, cfop, codFis, perc.ToString("F").ToDecimal(), transaction);
					}
					DbContext.CommitTransaction(transaction);
				}
				catch
				{
					DbContext.RollbackTransaction(transaction);
					throw;
				}
			}
		}

		/// <summary>
		/// Essa funcao copia a atual tabela e altera o TipoTransacao TipoTransacaoAltera(99999)
		/// </summary>
		public void TrocaTipoTransacao(FatMovimentoCapaDadosModel consulta, string tipoTransacaoAntiga)
		{
			string sqlTransacao;

			string resultadoStatus;

			// Busca se a nota ja foi enviada para o ecf
			sqlTransacao = @"select STATUS
                  from FAT_MOVIMENTO_CAPA
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                   and TIPO_TRANSACAO = :TipoTransacao
                   and CONTADOR = :Contador ";

			resultadoStatus = DbContext.ExecuteScalar<string>(sqlTransacao, new
			{
				consulta.Empresa,
				consulta.Revenda,
				consulta.NumeroNotaFiscal,
				consulta.SerieNotaFiscal,
				TipoTransacao = tipoTransacaoAntiga,
				consulta.Contador,
			});
			// Status 'F' means the note is already with the point of sale, and the move is refused
			// before anything is copied.
			if(resultadoStatus == "F")
				throw new BeltaroException("Atenção! Esta Nota Fiscal não pode ser excluída, pois já foi enviada para o Frente de Caixa e encontra-se pendente para emissão de nota fiscal!", null, 412);


			var campos = BuscaCamposTabela("FAT_MOVIMENTO_CAPA");

			// Copiar a CAPA da Nota , Mudando o TC para O 99999, em seguida alterar o TC da copia e deletar o resto
			// Desta forma que a Contram Nota nao descobre qual tipo de nota esta sendo trocado
			sqlTransacao = $@"insert into FAT_MOVIMENTO_CAPA ({campos})
                select {campos.Replace("CONTADOR", "99999")}
                  from FAT_MOVIMENTO_CAPA
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                   and TIPO_TRANSACAO = :TipoTransacao
                   and CONTADOR = :Contador ";

			DbContext.Execute(sqlTransacao, new
			{
				consulta.Empresa,
				consulta.Revenda,
				consulta.NumeroNotaFiscal,
				consulta.SerieNotaFiscal,
				TipoTransacao = tipoTransacaoAntiga,
				consulta.Contador,
			});

			campos = BuscaCamposTabela("FAT_MOVIMENTO_ITEM");

			sqlTransacao = $@"insert into FAT_MOVIMENTO_ITEM ({campos})
                select {campos.Replace("CONTADOR", "99999")}
                  from FAT_MOVIMENTO_ITEM
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                   and TIPO_TRANSACAO = :TipoTransacao
                   and CONTADOR = :Contador ";

			DbContext.Execute(sqlTransacao, new
			{
				consulta.Empresa,
				consulta.Revenda,
				consulta.NumeroNotaFiscal,
				consulta.SerieNotaFiscal,
				TipoTransacao = tipoTransacaoAntiga,
				consulta.Contador,
			});

			// Apaga a FAT_MOVIMENTO_ITEM antiga a ser trocado o TC
			sqlTransacao = @"DELETE FROM FAT_MOVIMENTO_ITEM
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                   and TIPO_TRANSACAO = :TipoTransacao
                   and CONTADOR = :Contador ";

			DbContext.Execute(sqlTransacao, new
			{
				consulta.Empresa,
				consulta.Revenda,
				consulta.NumeroNotaFiscal,
				consulta.SerieNotaFiscal,
				TipoTransacao = tipoTransacaoAntiga,
				consulta.Contador,
			});

			// Troca o TC da copia dos itens da nota
			sqlTransacao = @"update FAT_MOVIMENTO_ITEM 
                   set TIPO_TRANSACAO = :TipoTransacao,
                       CONTADOR = :Contador
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                   and TIPO_TRANSACAO = :TipoTransacaoAntiga
                   and CONTADOR = 99999 ";

			DbContext.Execute(sqlTransacao, new
			{
				consulta.Empresa,
				consulta.Revenda,
				consulta.NumeroNotaFiscal,
				consulta.SerieNotaFiscal,
				consulta.TipoTransacao,
				TipoTransacaoAntiga = tipoTransacaoAntiga,
				consulta.Contador,
			});

			// Apaga a copia Nota fiscal antiga a ser trocado o TC
			sqlTransacao = @"DELETE FROM FAT_MOVIMENTO_CAPA
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                   and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                   and TIPO_TRANSACAO = :TipoTransacao
                   and CONTADOR = 99999 ";

			DbContext.Execute(sqlTransacao, new
			{
				consulta.Empresa,
				consulta.Revenda,
				consulta.NumeroNotaFiscal,
				consulta.SerieNotaFiscal,
				TipoTransacao = tipoTransacaoAntiga,
				consulta.Contador,
			});
		}

		/// <summary>
		/// Returns the table's columns as one comma-separated list, in the order given by
		/// ListaColunasDaTabela. The trailing comma is removed by FiltroVirgula, and the same list
		/// is used on both sides of the insert.
		/// </summary>
		public string BuscaCamposTabela(string tabela)
		{
			var sqlTransacao = "";
			foreach (var coluna in new GerDbInterpretadorGeracaoCodigoModulo().ListaColunasDaTabela(tabela))
			{
				sqlTransacao += coluna.NomeColuna + ",";
			}
			sqlTransacao = CNPUtils.FiltroVirgula(sqlTransacao);

			return sqlTransacao;
		}
	}
}
