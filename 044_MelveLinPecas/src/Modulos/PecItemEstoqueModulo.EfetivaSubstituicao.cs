/*
 * Carries out a part substitution, passing the caller's transaction through to the database calls.
 * EfetivaSubstituicaoPecas loads both stock items and records the substitution history. It then
 * moves the substituted item's per-revenda balances and quantities onto the substitute, settles
 * demand according to the user's choice and hands both records to TrocaTabelas.
 * AplicaDemandaHistorica copies or adds monthly demand history into the substitute, while
 * AtualizaRelacao and InserePecaSubstituidaPecItemEstoque maintain the public-code relation and
 * create a stock row for a public code. TrocaItemPKTabela rewrites one table from the substituted
 * item to the substitute with generated SQL in a fixed update, sum and delete order, and
 * TrocaItemTabela routes a table name to a dedicated handler or to AtualizarOutrasTabelas.
 */
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Método executa o momento da substituição, a substituição do item esta sendo efetivada no banco de dados, aqui aplicamos as informações somadas no item substituto,
        /// trocamos as tabelas que o item é utilizado pelo items substituto, chamamos a afetivação de substituição das tabelas que ficaram para trás,
        /// e realizamos a troca no banco.
        /// </summary>
        public void EfetivaSubstituicaoPecas(RealizaSubstituicaoPecasRequest request, ParamEfetivaSubstituicaoModel paramEfetiva, IDbTransaction transaction = null)
        {
            // Both lookups use the substituted item's company; only the item code differs, so the
            // substitute is read under that same company.
            var itemReplaced = GetPecItemEstoque(request.ItemSubstituido.Empresa, request.ItemSubstituido.ItemEstoque, transaction);

            var itemSustitution = GetPecItemEstoque(request.ItemSubstituido.Empresa, request.ItemSubstituto.ItemEstoque, transaction);


            // Runs before any record is written here, receiving the request, the parameters and
            // both loaded stock rows.
            InicializaSubstituicaoPecas(request, paramEfetiva, itemReplaced, itemSustitution, transaction);

            //Cria ou altera a tela PecItemsSubstituido 
            if (new PecItemSubstituidoModulo(DbContext).ObterRegistroPecItemSubstituidoAnterior(new RetornaPecItemSubstituidoAntModel()
            {
                Empresa = request.Empresa,
                ItemEstoque = request.ItemSubstituido.ItemEstoque,
                ItemEstoqueAnt = request.ItemSubstituido.ItemEstoquePub
            }, transaction) == null)
            {
                // No history row exists yet for this item and previous public code, so a new one
                // is created with situation 'S' that points to the substitute's public code.
                var itemSubstituidoModel = new PecItemSubstituidoModel()
                {
                    Empresa = request.Empresa,
                    ItemEstoque = request.ItemSubstituido.ItemEstoque,
                    DtaAlteracao = DateTime.Now,
                    Situacao = 'S',
                    ItemEstoqueAnt = request.ItemSubstituido.ItemEstoquePub,
                    ItemEstoquePub = request.ItemSubstituto.ItemEstoquePub,
                    Usuario = request.Usuario
                };

                new PecItemSubstituidoModulo(this.DbContext).CriaRegistroPecItemSubstituido(itemSubstituidoModel, transaction);
            }
            else
            {
                // A row already exists; the *Original fields carry its current key so the update
                // can find it, while the other fields overwrite date, user, situation and both
                // public codes.
                var itemSubstituidoModel = new AlteraPecItemSubstituidoAntModel()
                {
                    DtaAlteracao = DateTime.Now,
                    Situacao = 'S',
                    Usuario = request.Usuario,
                    ItemEstoqueAnt = request.ItemSubstituido.ItemEstoquePub,
                    ItemEstoquePub = request.ItemSubstituto.ItemEstoquePub,
                    Empresa = request.Empresa,
                    EmpresaOriginal = request.Empresa,
                    ItemEstoqueOriginal = request.ItemSubstituido.ItemEstoque,
                    ItemEstoqueAntOriginal = request.ItemSubstituido.ItemEstoquePub,
                };

                new PecItemSubstituidoModulo(this.DbContext).AlteraRegistroPecItemSubstituidoAnterior(itemSubstituidoModel, transaction);
            }

            // Reads the per-revenda records of both items under request.Revenda; whether each is
            // null decides below whether balances can be merged.
            var sustitutoEncontrado = new PecItemRevendaModulo(this.DbContext).ObterRegistroPecItemRevenda(new PecItemRevendaBaseModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                ItemEstoque = request.ItemSubstituto.ItemEstoque
            }, transaction);

            var itemToSubstituteEncontrado = new PecItemRevendaModulo(this.DbContext).ObterRegistroPecItemRevenda(new PecItemRevendaBaseModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                ItemEstoque = request.ItemSubstituido.ItemEstoque
            }, transaction);



            // Cases: both missing stops; only the substituted present creates an empty substitute
            // record and continues; only the substitute present stops; both present merge. Both
            // early returns happen after the history row above was already written.
            if (sustitutoEncontrado == null)
            {
                if (itemToSubstituteEncontrado == null)
                    return;
                else
                {
                    // Builds an insert model for the substitute under this company and revenda,
                    // then inserts it inside the transaction.
                    var insertModel = new PecItemRevendaModulo().InicializaItemRevenda(request.Empresa, request.Revenda, request.ItemSubstituto.ItemEstoque);
                    new PecItemRevendaModulo(this.DbContext).CriaRegistroPecItemRevenda(insertModel, null, transaction, true);

                    // Re-read so the merge below works on the stored record rather than on the
                    // insert model.
                    sustitutoEncontrado = new PecItemRevendaModulo(this.DbContext).ObterRegistroPecItemRevenda(new PecItemRevendaBaseModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        ItemEstoque = request.ItemSubstituto.ItemEstoque
                    }, transaction);

                    // Setting every choice to 0 sends the freshly created substitute through the
                    // Demanda == 0 branch further down, so it takes its demand from the
                    // substituted item.
                    request.ResultModalSubstituicao.Demanda = 0;
                    request.ResultModalSubstituicao.UltimaEntrada = 0;
                    request.ResultModalSubstituicao.UltimaCompra = 0;
                    request.ResultModalSubstituicao.UltimaSaida = 0;
                    request.ResultModalSubstituicao.PrimeiraEntrada = 0;
                    request.ResultModalSubstituicao.Classificacao = 0;
                    request.ResultModalSubstituicao.Locacao = 0;
                }
            }
            else if (itemToSubstituteEncontrado == null)
            {
                return;
            }

            // Captured before the zeroing below: the substituted item's accounting quantity,
            // third-party quantity and stock value are handed back to the caller through
            // paramEfetiva.
            paramEfetiva.QuantidadeMovto = itemToSubstituteEncontrado.QtdContabil;
            paramEfetiva.QuantidadeTerc = itemToSubstituteEncontrado.QtdPertenceTerceiros;
            paramEfetiva.ValorMovto = itemToSubstituteEncontrado.ValEstoque;

            // Balances and quantities are added onto the substitute, e.g. QtdContabil 5 on the
            // substitute and 3 on the substituted gives 8. PctMargemLucro is the one field in this
            // block that is overwritten instead of summed.
            sustitutoEncontrado.OcorrenciaVendas += itemToSubstituteEncontrado.OcorrenciaVendas;
            sustitutoEncontrado.ValEstoque += itemToSubstituteEncontrado.ValEstoque;
            sustitutoEncontrado.BaseIcmsRetido += itemToSubstituteEncontrado.BaseIcmsRetido;
            sustitutoEncontrado.ValIcmsRetido = sustitutoEncontrado.ValIcmsRetido + itemToSubstituteEncontrado.ValIcmsRetido;
            sustitutoEncontrado.PctMargemLucro = itemToSubstituteEncontrado.PctMargemLucro;
            sustitutoEncontrado.ValEstoqueSemIcmsret = sustitutoEncontrado.ValEstoqueSemIcmsret + itemToSubstituteEncontrado.ValEstoqueSemIcmsret;
            sustitutoEncontrado.QtdContabil += itemToSubstituteEncontrado.QtdContabil;
            sustitutoEncontrado.QtdPedida += itemToSubstituteEncontrado.QtdPedida;
            sustitutoEncontrado.QtdResOficina += itemToSubstituteEncontrado.QtdResOficina;
            sustitutoEncontrado.QtdNegociacao += itemToSubstituteEncontrado.QtdNegociacao;
            sustitutoEncontrado.QtdAlocada += itemToSubstituteEncontrado.QtdAlocada;
            sustitutoEncontrado.QtdOrcada += itemToSubstituteEncontrado.QtdOrcada;
            sustitutoEncontrado.QtdLitigio += itemToSubstituteEncontrado.QtdLitigio;
            sustitutoEncontrado.QtdTransito += itemToSubstituteEncontrado.QtdTransito;
            sustitutoEncontrado.QtdTerceiros += itemToSubstituteEncontrado.QtdTerceiros;
            sustitutoEncontrado.QtdOrdem = sustitutoEncontrado.QtdOrdem + itemToSubstituteEncontrado.QtdOrdem;
            sustitutoEncontrado.QtdConferencia += itemToSubstituteEncontrado.QtdConferencia;
            sustitutoEncontrado.QtdComprometida += itemToSubstituteEncontrado.QtdComprometida;
            sustitutoEncontrado.QtdFabricacao += itemToSubstituteEncontrado.QtdFabricacao;


            // OcorrenciaVendas is kept aside because it is zeroed next and the Demanda == 0 branch
            // needs the original value.
            var ocorrenciaVendasSubstituido = itemToSubstituteEncontrado.OcorrenciaVendas;
            // The substituted record is emptied so the same stock is not counted on both items;
            // its demand fields are left untouched, which the branches below rely on.
            itemToSubstituteEncontrado.OcorrenciaVendas = 0;
            itemToSubstituteEncontrado.ValEstoque = 0;
            itemToSubstituteEncontrado.BaseIcmsRetido = 0;
            itemToSubstituteEncontrado.ValIcmsRetido = Convert.ToDecimal(0);
            itemToSubstituteEncontrado.ValEstoqueSemIcmsret = Convert.ToDecimal(0);
            itemToSubstituteEncontrado.QtdContabil = 0;
            itemToSubstituteEncontrado.QtdPedida = 0;
            itemToSubstituteEncontrado.QtdResOficina = 0;
            itemToSubstituteEncontrado.QtdNegociacao = 0;
            itemToSubstituteEncontrado.QtdAlocada = 0;
            itemToSubstituteEncontrado.QtdOrcada = 0;
            itemToSubstituteEncontrado.QtdLitigio = 0;
            itemToSubstituteEncontrado.QtdTransito = 0;
            itemToSubstituteEncontrado.QtdTerceiros = 0;
            itemToSubstituteEncontrado.QtdOrdem = Convert.ToDecimal(0);
            itemToSubstituteEncontrado.QtdConferencia = 0;
            itemToSubstituteEncontrado.QtdComprometida = 0;
            itemToSubstituteEncontrado.QtdFabricacao = 0;
            itemToSubstituteEncontrado.PctMargemLucro = 0;


            // Copies the substituted item's demand onto the substitute; OcorrenciaVendas is set to
            // the saved value, replacing the sum made above (substitute 5 and substituted 3 ends
            // at 3, not 8).
            if (request.ResultModalSubstituicao.Demanda == 0) //quando selecionado que fique o item que ja existe na tabela
            {
                sustitutoEncontrado.DemandaMes = itemToSubstituteEncontrado.DemandaMes;
                sustitutoEncontrado.DemandaMedia = itemToSubstituteEncontrado.DemandaMedia;
                sustitutoEncontrado.DemandaAjustada = itemToSubstituteEncontrado.DemandaAjustada;
                sustitutoEncontrado.DemandaBalcao = itemToSubstituteEncontrado.DemandaBalcao;
                sustitutoEncontrado.DemandaOficina = itemToSubstituteEncontrado.DemandaOficina;
                sustitutoEncontrado.DemandaTelemark = itemToSubstituteEncontrado.DemandaTelemark;
                sustitutoEncontrado.OcorrenciaVendas = ocorrenciaVendasSubstituido;

                // Monthly history is carried over only when paramEfetiva.SubstItemExistente is
                // set, with mode 0 overwriting months the substitute already has.
                if (paramEfetiva.SubstItemExistente)
                {
                    AplicaDemandaHistorica(request, 0, transaction);
                }
            }
            else if (request.ResultModalSubstituicao.Demanda == 1)
            {
                // Demanda 1 works the other way: the substituted record takes the substitute's
                // demand, including the OcorrenciaVendas already summed above, and the substitute
                // keeps its own values.
                itemToSubstituteEncontrado.DemandaMes = sustitutoEncontrado.DemandaMes;
                itemToSubstituteEncontrado.DemandaMedia = sustitutoEncontrado.DemandaMedia;
                itemToSubstituteEncontrado.DemandaAjustada = sustitutoEncontrado.DemandaAjustada;
                itemToSubstituteEncontrado.DemandaBalcao = sustitutoEncontrado.DemandaBalcao;
                itemToSubstituteEncontrado.DemandaOficina = sustitutoEncontrado.DemandaOficina;
                itemToSubstituteEncontrado.DemandaTelemark = sustitutoEncontrado.DemandaTelemark;
                itemToSubstituteEncontrado.OcorrenciaVendas = sustitutoEncontrado.OcorrenciaVendas;
            }
            else
            {
                // Any other choice merges: counts are added and DemandaMedia is averaged, e.g. 4
                // and 6 gives 5. OcorrenciaVendas adds the substituted value that was zeroed
                // above, so the earlier sum is what remains.
                sustitutoEncontrado.DemandaMes += itemToSubstituteEncontrado.DemandaMes;
                sustitutoEncontrado.DemandaMedia = (sustitutoEncontrado.DemandaMedia + itemToSubstituteEncontrado.DemandaMedia) / 2;
                sustitutoEncontrado.DemandaAjustada += itemToSubstituteEncontrado.DemandaAjustada;
                sustitutoEncontrado.DemandaBalcao += itemToSubstituteEncontrado.DemandaBalcao;
                sustitutoEncontrado.DemandaOficina += itemToSubstituteEncontrado.DemandaOficina;
                sustitutoEncontrado.DemandaTelemark += itemToSubstituteEncontrado.DemandaTelemark;
                sustitutoEncontrado.OcorrenciaVendas += itemToSubstituteEncontrado.OcorrenciaVendas;

                if (paramEfetiva.SubstItemExistente)
                {
                    // Mode 1 adds the substituted item's months onto the substitute's existing
                    // months.
                    AplicaDemandaHistorica(request, 1, transaction);
                }
            }

            // Both modified records go to TrocaTabelas; nothing earlier in this method writes
            // them.
            TrocaTabelas(request, sustitutoEncontrado, itemToSubstituteEncontrado, transaction);
        }

        /// <summary>
        /// Walks the substituted item's DemandaHistorica list from the request. For each year and
        /// month it either inserts a copy under the substitute or updates the substitute's existing
        /// month. An empty list does nothing.
        /// </summary>
        public void AplicaDemandaHistorica(RealizaSubstituicaoPecasRequest request, int tipo, IDbTransaction transaction = null)
        {

            foreach (var item in request.ItemSubstituido.DemandaHistorica)
            {
                var demandaHistoricaExistente = new PecDemandaHistoricaModulo(this.DbContext)
                    .ObterRegistroPecDemandaHistorica(
                        new PecDemandaHistoricaBaseModel()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            ItemEstoque = request.ItemSubstituto.ItemEstoque,
                            Ano = item.Ano,
                            Mes = item.Mes
                        }, transaction);

                // The substitute has no row for this month yet, so the substituted month is copied
                // as is, including the ABC/XYZ classes and exhaustion rate. DemandaBalcao is cast
                // to int, which truncates any fraction toward zero.
                if (demandaHistoricaExistente == null)
                {
                    var demandaHistoricaInsert = new PecDemandaHistoricaModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        ItemEstoque = request.ItemSubstituto.ItemEstoque,
                        Ano = item.Ano,
                        Mes = item.Mes,
                        DemandaBalcao = (int)item.DemandaBalcao,
                        DemandaOficina = item.DemandaOficina,
                        DemandaTelemark = item.DemandaTelemark,
                        OcorrenciaVendas = item.OcorrenciaVendas,
                        TaxaEsgotamento = item.TaxaEsgotamento,
                        ClassAbc = item.ClassAbc,
                        ClassXyz = item.ClassXyz
                    };
                    new PecDemandaHistoricaModulo(this.DbContext).CriaRegistroPecDemandaHistorica(demandaHistoricaInsert, transaction);
                }
                else
                {
                    // tipo 0 overwrites the counts and tipo 1 adds to them; any other value leaves
                    // the counts as read but still sends the update.
                    switch (tipo)
                    {
                        case 0:
                            demandaHistoricaExistente.Demandabalcao = (int)item.DemandaBalcao;
                            demandaHistoricaExistente.Demandaoficina = item.DemandaOficina;
                            demandaHistoricaExistente.Demandatelemark = item.DemandaTelemark;
                            demandaHistoricaExistente.Ocorrenciavendas = item.OcorrenciaVendas;
                            break;

                        case 1:
                            demandaHistoricaExistente.Demandabalcao += (int)item.DemandaBalcao;
                            demandaHistoricaExistente.Demandaoficina += item.DemandaOficina;
                            demandaHistoricaExistente.Demandatelemark += item.DemandaTelemark;
                            demandaHistoricaExistente.Ocorrenciavendas += item.OcorrenciaVendas;
                            break;

                    }

                    // The Original* fields carry the key of the row being updated (company,
                    // revenda, substitute item, year, month), the same key used by the lookup
                    // above.
                    demandaHistoricaExistente.OriginalEmpresa = request.Empresa;
                    demandaHistoricaExistente.OriginalRevenda = request.Revenda;
                    demandaHistoricaExistente.OriginalItemEstoque = request.ItemSubstituto.ItemEstoque;
                    demandaHistoricaExistente.OriginalAno = item.Ano;
                    demandaHistoricaExistente.OriginalMes = item.Mes;

                    new PecDemandaHistoricaModulo(DbContext).AlteraRegistroPecDemandaHistorica(demandaHistoricaExistente, transaction);
                }
            }

        }

        /// <summary>
        /// Método realiza a alteração na pec_item_relação - alguns itens ja fazem parte da relação totalmente, ou seja, o item_estoque_substituto ja faz parte da tabela,
        /// mas a quando é realizada a primeira substituição no item troca no item_estoque_substituto devido a FK da tabela, então caso encontre o registro em que item_estoque_substituto
        /// faz parte o método realiza o update onde item_estoque esteja buscando o na tabela atraves do item_estoque_subsituido, caso não encontre a relação o item cria o registro na tabela.
        /// </summary>
        public void AtualizaRelacao(AtualizaRelacaoRequest request, IDbTransaction transaction = null)
        {
            // The relation is looked up by a public item equal to the substitute's code.
            var relacaoExistente = new PecItemRelacaoModulo(this.DbContext)
                .ObterRegistroPecItemRelacao(new PecItemRelacaoBaseModel() { Empresa = request.Empresa, ItemPublico = request.ItemEstoqueSubstituto }, transaction);

            if (relacaoExistente == null)
            {
                // With no relation yet, the substitute gets one in which the public item and the
                // stock item are the same code.
                var modelInsert = new PecItemRelacaoModel()
                {
                    Empresa = request.Empresa,
                    ItemPublico = request.ItemEstoqueSubstituto,
                    ItemEstoque = request.ItemEstoqueSubstituto
                };

                new PecItemRelacaoModulo(this.DbContext).CriaRegistroPecItemRelacao(modelInsert, transaction);
            }
            else
            {
                // Otherwise the existing relation is changed through the substituted item's key,
                // with the substitute's code passed as the new value.
                new PecItemRelacaoModulo(this.DbContext).AlteraItemEstoquePecItemRelacao(new AlteraItemPublicoPecItemRelacao()
                {
                    Empresa = request.Empresa,
                    ItemEstoque = request.ItemEstoqueSubstituido
                }, request.ItemEstoqueSubstituto, transaction);
            }
        }

        /// <summary>
        /// Metodo pesquisa o pecItemEstoque para inserir no banco com o sus proprio código de item estoque e atualiza a relação desse item.
        /// </summary>
        public void InserePecaSubstituidaPecItemEstoque(ConsultaPecItemEstoqueSubstituicaoResponse model, IDbTransaction transaction = null)
        {
            // The stock row is read by the public code from the response, and its group and brand
            // select the group record whose MascaraEdicao shapes the inverted code. If no group is
            // found, the MascaraEdicao access below throws.
            var pecItemEstoque = GetPecItemEstoque(model.Empresa, model.ItemEstoquePub, transaction);

            var grupoExistente = new PecGrupoModulo().ObterRegistroPecGrupo(new PecGrupoBaseModel()
            {
                Grupo = pecItemEstoque.Grupo,
                Marca = pecItemEstoque.Marca
            }, transaction);

            // Descriptive, price and fiscal fields are copied from the existing row; the two tax
            // codes and the last code field come from the request model instead.
            var insertModel = new PecItemEstoqueCompletoModel()
            {
                Empresa = model.Empresa,
                ItemEstoquePub = model.ItemEstoquePub,
                Marca = pecItemEstoque.Marca,
                Grupo = pecItemEstoque.Grupo,
                GrupoDesconto = pecItemEstoque.GrupoDesconto,
                DesItemEstoque = pecItemEstoque.DesItemEstoque,
                PrecoPublicoAtual = pecItemEstoque.PrecoPublicoAtual,
                PrecoGarantia = pecItemEstoque.PrecoGarantia,
                AliquotaIpi = pecItemEstoque.AliquotaIpi,
                QtdEmbalagem = pecItemEstoque.QtdEmbalagem,
                PesoItem = pecItemEstoque.PesoItem,
                PrecoCusto = pecItemEstoque.PrecoCusto,
                CodigoTributacaoS = model.CodigoTributacaoS,
                CodigoTributacaoE = model.CodigoTributacaoE,
                UnidadeMedida = pecItemEstoque.UnidadeMedida,
                Categoria = pecItemEstoque.Categoria,
                UtilizacaoItem = pecItemEstoque.UtilizacaoItem,
                DtaPrecoAtual = pecItemEstoque.DtaPrecoAtual,
                PrecoAlternativo = pecItemEstoque.PrecoAlternativo,
                IndiceDePreco = pecItemEstoque.IndiceDePreco,
                PrecoAVista = pecItemEstoque.PrecoAVista,
                PrecoPublicoAnter = pecItemEstoque.PrecoPublicoAnter,
                DtaPrecoAnter = pecItemEstoque.DtaPrecoAnter,
                PosicaoFiscal = pecItemEstoque.PosicaoFiscal,
                PesoEmbalagem = pecItemEstoque.PesoEmbalagem,
                SistCodificacaoMb = pecItemEstoque.SistCodificacaoMb,
                Sazonal = pecItemEstoque.Sazonal,
                DtaDoCadastro = pecItemEstoque.DtaDoCadastro,
                Situacao = pecItemEstoque.Situacao,
                CanceladoFabrica = pecItemEstoque.CanceladoFabrica,
                StatusGmb = pecItemEstoque.StatusGmb,
                AutogiroGmb = pecItemEstoque.AutogiroGmb,
                DemandaDiariaGmb = pecItemEstoque.DemandaDiariaGmb,
                CodigoSpeeder = model.CodigoSpeeder
            };

            // ItemEdicao keeps the part before the first underscore, e.g. "AB12_3" gives "AB12";
            // without an underscore the whole code is used.
            int _char = model.ItemEstoquePub.IndexOf('_');
            var itemEdicao = _char > -1 ? model.ItemEstoquePub.Substring(0, _char) : model.ItemEstoquePub;


            insertModel.ItemEdicao = itemEdicao;
            // The public code is inverted using the group's mask, then passed through Ascii_Ebcdic
            // before being stored.
            var codigoInvertido = CNPUtils.Ascii_Ebcdic(CNPUtils.InverteItem(model.ItemEstoquePub, grupoExistente.MascaraEdicao));
            insertModel.CodigoInvertido = codigoInvertido;

            // A fresh internal number is drawn for PEC_ITEM_ESTOQUE.ITEM_ESTOQUE, so the new row's
            // key is this number rather than the public code.
            int item = new FuncoesGerais().BuscaProximoNumeroTran(model.Empresa, 1, PEC_ITEM_ESTOQUE, ITEM_ESTOQUE, 1, "", 0, transaction);

            insertModel.ItemEstoque = item;

            InsertPecItemEstoque(insertModel, transaction);


            // The new item is related to itself, with the public item and the stock item both set
            // to the new number.
            var relacaoModel = new PecItemRelacaoModel() { Empresa = model.Empresa, ItemEstoque = item, ItemPublico = item };
            new PecItemRelacaoModulo().CriaRegistroPecItemRelacao(relacaoModel, transaction);
        }

        public string AtualizaItemEstoqueSubstituto(AtualizaItemEstoqueSubstitutoRequest request, IDbTransaction transaction = null)
        {
            // Repoints every stock row of EmpresaOriginal whose ITEM_ESTOQUE_SUBSTITUTO equals the
            // old value, so items that named the old code as their substitute now name the new
            // one.
            var sql = @"UPDATE PEC_ITEM_ESTOQUE 
                     SET ITEM_ESTOQUE_SUBSTITUTO = :ItemEstoqueSubstituto
                WHERE EMPRESA = :EmpresaOriginal
                     AND ITEM_ESTOQUE_SUBSTITUTO = :ItemEstoqueSubstitutoOriginal ";
            try
            {
                // Returns REG_ATUALIZADO when at least one row changed and NENHUM_REG_ATUALIZADO
                // when none matched; zero matches is not treated as an error.
                if (this.DbContext.Execute(sql, request, transaction, true, false) > 0)
                    return REG_ATUALIZADO;
                else
                    return NENHUM_REG_ATUALIZADO;
            }
            catch (Exception e)
            {
                // Any failure is rethrown with code 412 and the full text of the original
                // exception appended.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'PEC_ITEM_ESTOQUE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), 412);
            }
        }



        /// <summary>
        /// Order matters: rows move first where the substitute has no row with the same key. Next
        /// the substituted values are summed into the colliding substitute rows, and only then are
        /// the remaining substituted rows deleted; deleting first would leave nothing to sum.
        /// Example keyed by CampoChave with rows (A,10), (B,10), (A,20), replacing 10 by 20: B
        /// moves to 20, A/10 is added into A/20, then A/10 is deleted.
        /// </summary>
        public void TrocaItemPKTabela(TrocaItemPKTabelaParameters request, IDbTransaction transaction = null)
        {
            DefinirValoresPadrao(request);
            AtualizarItens(request, transaction);
            SomarCamposSeNecessario(request, transaction);
            ExcluirItensSubstituidos(request, transaction);
        }

        /// <summary>
        /// Only null is replaced here; an empty NomeCampoItem stays empty, unlike the null-or-empty
        /// check in DefinirNomeCampoPadrao.
        /// </summary>
        private void DefinirValoresPadrao(TrocaItemPKTabelaParameters request)
        {
            request.NomeCampoItem ??= ITEM_ESTOQUE;
        }

        private void AtualizarItens(TrocaItemPKTabelaParameters request, IDbTransaction transaction)
        {
            string sqlUpdateItens = ConstruirComandoDeAtualizacao(request);
            // The statement binds :empresa, :itemEstoqueSubstituido, :itemEstoqueSubstituto and,
            // when UsaRevenda is 'S', :revenda, all of which the object from ObterParametros has
            // to supply.
            DbContext.Execute(sqlUpdateItens, pecItemEstoqueFuncoes.ObterParametros(request), transaction);
        }

        private string ConstruirComandoDeAtualizacao(TrocaItemPKTabelaParameters request)
        {
            // The NOT IN subquery lists keys that exist for both items in the company; rows with
            // those keys keep the substituted item, so the update never gives one key two
            // substitute rows. When used, the revenda filter applies inside this subquery only.
            string sql = $"UPDATE {request.Tabela} SET {request.Tabela}.{request.NomeCampoItem} = :itemEstoqueSubstituto " +
                         $"WHERE {request.Tabela}.EMPRESA = :empresa AND {request.Tabela}.{request.NomeCampoItem} = :itemEstoqueSubstituido " +
                         $"AND {request.Tabela}.{request.CampoChave} NOT IN (SELECT p1.{request.CampoChave} FROM {request.Tabela} p1, {request.Tabela} p2 " +
                         $"WHERE p1.{request.NomeCampoItem} = :itemEstoqueSubstituido AND p2.{request.NomeCampoItem} = :itemEstoqueSubstituto " +
                         $"AND p1.EMPRESA = :empresa AND p2.EMPRESA = :empresa AND p1.{request.CampoChave} = p2.{request.CampoChave}";

            if (request.UsaRevenda == 'S')
            {
                sql += $" AND p1.REVENDA = :revenda AND p2.REVENDA = :revenda";
            }

            // Closes the NOT IN subquery opened above.
            sql += ")";
            return sql;
        }

        private void SomarCamposSeNecessario(TrocaItemPKTabelaParameters request, IDbTransaction transaction)
        {
            // When NumSomarCampos is zero or less no sum runs, and the colliding substituted rows
            // are deleted next without their values being added.
            if (request.NumSomarCampos > 0)
            {
                var sqlUpdateSoma = ConstruirComandoDeSomarCampos(request);
                DbContext.Execute(sqlUpdateSoma, pecItemEstoqueFuncoes.ObterParametros(request), transaction);
            }
        }

        private string ConstruirComandoDeSomarCampos(TrocaItemPKTabelaParameters request)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat("UPDATE {0} SET ", request.Tabela);

            // Builds one assignment per field, each with its own alias ps0, ps1 and so on so the
            // correlated subqueries stay distinct. For example, fields QTD and VAL give T.QTD =
            // T.QTD + (SELECT ps0.QTD …), T.VAL = T.VAL + (SELECT ps1.VAL …). Only the first
            // NumSomarCampos entries of SomarCampos are read, so that count must not exceed the
            // list's length.
            for (int i = 0; i < request.NumSomarCampos; i++)
            {
                if (i > 0)
                {
                    stringBuilder.Append(", ");
                }

                stringBuilder.AppendFormat("{0}.{1} = {0}.{1} + (SELECT {2}.{1} FROM {0} {2} WHERE {2}.{3} = :itemEstoqueSubstituido AND {2}.EMPRESA = :empresa", request.Tabela,
                    request.SomarCampos[i], $"ps{i}", request.NomeCampoItem);

                if (request.UsaRevenda == 'S')
                {
                    stringBuilder.AppendFormat(" AND {0}.REVENDA = :revenda", $"ps{i}");
                }

                // Correlates each subquery to the row being updated through the key field.
                stringBuilder.AppendFormat(" AND {0}.{1} = {2}.{1})", $"ps{i}", request.CampoChave, request.Tabela);
            }

            // Only substitute rows whose key also has a substituted row are changed, which is the
            // set the update step left untouched.
            stringBuilder.AppendFormat(" WHERE {0}.EMPRESA = :empresa AND {0}.{1} = :itemEstoqueSubstituto " +
                "AND {0}.{2} IN (SELECT p1.{2} FROM {0} p1, {0} p2 " +
                "WHERE p1.{1} = :itemEstoqueSubstituido AND p2.{1} = :itemEstoqueSubstituto AND p1.EMPRESA = :empresa AND p2.EMPRESA = :empresa",
                request.Tabela, request.NomeCampoItem, request.CampoChave);

            if (request.UsaRevenda == 'S')
            {
                stringBuilder.Append(" AND p1.REVENDA = :revenda AND p2.REVENDA = :revenda");
            }

            stringBuilder.Append(")");
            return stringBuilder.ToString();
        }

        private void ExcluirItensSubstituidos(TrocaItemPKTabelaParameters request, IDbTransaction transaction)
        {
            var sqlDelete = ConstruirComandoDeExclusao(request);
            DbContext.Execute(sqlDelete, pecItemEstoqueFuncoes.ObterParametros(request), transaction);
        }

        // deleta os itens substituídos com base nos parâmetros da requisição
        private string ConstruirComandoDeExclusao(TrocaItemPKTabelaParameters request)
        {
            // Removes every substituted row of the company, restricted to the revenda when
            // UsaRevenda is 'S'. Because this runs after the update step, the rows still holding
            // the substituted item are the ones that step skipped.
            string sql = $"DELETE FROM {request.Tabela} WHERE {request.Tabela}.EMPRESA = :empresa AND {request.Tabela}.{request.NomeCampoItem} = :itemEstoqueSubstituido";

            if (request.UsaRevenda == 'S')
            {
                sql += " AND " + request.Tabela + ".REVENDA = :revenda";
            }

            return sql;
        }


        // troca os itens de estoque em uma tabela de acordo com a tabela especificada
        public void TrocaItemTabela(RealizaSubstituicaoPecasRequest request, string tabela, string nomeCampo, char usaRevenda, IDbTransaction transaction = null)
        {
            // A null or empty field name falls back to ITEM_ESTOQUE.
            nomeCampo = DefinirNomeCampoPadrao(nomeCampo);

            // The dedicated handlers receive only the request and the transaction, so nomeCampo
            // and usaRevenda are used only for PEC_VENDA_PERDIDA and OFI_PECA_OS. Any other table
            // name does nothing.
            switch (tabela)
            {
                case "OFI_PECA_PENDENTE":
                    ProcessarOfiPecaPendente(request, transaction);
                    break;

                case "PEC_ITEM_PEDIDO":
                    ProcessarPecItemPedido(request, transaction);
                    break;

                case "PEC_PECA_ORDEM_COMPRA":
                    ProcessarPecPecaOrdemCompra(request, transaction);
                    break;

                case "PEC_PECAS_KIT":
                    ProcessarPecPecasKit(request, transaction);
                    break;

                case "TOY_DEMANDA_SEMANA":
                    ProcessarToyDemandaSemana(request, transaction);
                    break;

                case "TOY_DEMANDA_ACESSORIOS":
                    ProcessarToyDemandaAcessorios(request, transaction);
                    break;

                case "PEC_VENDA_PERDIDA":
                case OFI_PECA_OS:
                    AtualizarOutrasTabelas(request, tabela, nomeCampo, usaRevenda, transaction);
                    break;
            }
        }

        // DEFINE O NOME DO CAMPO PADRÃO SE NÃO FOR ESPECIFICADO
        private string DefinirNomeCampoPadrao(string nomeCampo)
        {
            return string.IsNullOrEmpty(nomeCampo) ? ITEM_ESTOQUE : nomeCampo;
        }
    }
}
