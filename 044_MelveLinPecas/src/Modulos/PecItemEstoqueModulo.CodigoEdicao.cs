/*
 * Validates and fills in stock-item records before they are saved, and serves several maintenance
 * operations: splitting and checking the edition code, listing fixed Rennotia rules, saving
 * monthly withheld-ICMS totals and filling NCM tax fields. ValidaAlgunsCamposPecEstoqueCompleto
 * acts on tipo "A" and "I". It checks the discount group, checks permission and shifts the public
 * price history on updates, assigns a new item number on inserts, and then applies default flags.
 * DesmembraCodigoEdicao and ValidacaoCodigoEdicaoVW both depend on
 * GetCodigoEdicaoVWGrupodeMontadora, so edition-code handling happens only for a "VW" revenda
 * marca with an accepted group. SalvarICMSRetidoTotal needs two passes: without its confirmation
 * flag it throws a question instead of writing. Validation failures are reported by throwing
 * BeltaroException, not through return values.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Globalization;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        /// <summary>
        /// Prepares a full item record for saving. Tipo "A" compares it against registrosOld, tipo
        /// "I" assigns a new key, and any other tipo gets only the discount-group check and the
        /// defaults. It changes the passed instance in place and returns it.
        /// </summary>
        private PecItemEstoqueCompletoModel ValidaAlgunsCamposPecEstoqueCompleto(PecItemEstoqueCompletoModel registros, IdentificadorBaseAtendimentoModel identificador, string tipo, PecItemEstoqueCompletoModel registrosOld = null, IDbTransaction transaction = null)
        {
            // A category can bind a discount group, and when it does, the record must carry
            // exactly that group. A null or empty result means the category imposes none, so any
            // group is accepted.
            var grupoDesconto = this.BuscaGrupoDesconto(identificador.Empresa, registros.Categoria, transaction);
            if (!string.IsNullOrEmpty(grupoDesconto) && grupoDesconto != registros.GrupoDesconto)
            {
                throw new BeltaroException("Grupo de Desconto não permitido para essa categoria.");
            }
            // Update path: registrosOld is read directly here, so it must be supplied whenever
            // tipo is "A".
            if (tipo == "A")
            {
                // Changing either the edition code or the public item code requires function 88
                // for the user; other field changes need no extra permission at this point.
                if (registros.ItemEdicao != registrosOld.ItemEdicao || registros.ItemEstoquePub != registrosOld.ItemEstoquePub)
                {
                    if (!this.funcoesGerais.PermissaoFuncao(identificador.Usuario, 88, transaction))
                    {
                        throw new BeltaroException("[Erro 2232] Usuário não possui permissão para alterar código público do item. (Função: 88)", string.Empty);
                    }
                }
                // A price difference of up to 0.005 counts as unchanged, so tiny rounding
                // differences do not rotate the history. For example, 10.00 to 10.004 keeps the
                // history, while 10.00 to 10.01 moves 10.00 into PrecoPublicoAnter and stamps the
                // new price date.
                if (!(0 <= Math.Abs(registros.PrecoPublicoAtual - registrosOld.PrecoPublicoAtual) &&
                    Math.Abs(registros.PrecoPublicoAtual - registrosOld.PrecoPublicoAtual) <= 0.005m))
                {
                    registros.PrecoPublicoAnter = registrosOld.PrecoPublicoAtual;
                    // The previous price date falls back from the old price date to the old
                    // registration date and finally to now, so it is never left null.
                    registros.DtaPrecoAnter = registrosOld.DtaPrecoAtual != null ? registrosOld.DtaPrecoAtual : (registrosOld.DtaDoCadastro != null ? registrosOld.DtaDoCadastro : DateTime.Now);
                    registros.DtaPrecoAtual = DateTime.Now;
                }
            }

            if (tipo == "I")
            {
                // Insert path: the item key comes from the sequence helper for
                // PEC_ITEM_ESTOQUE/ITEM_ESTOQUE within the given transaction, and it overwrites
                // any key the caller sent.
                registros.ItemEstoque = this.funcoesGerais.BuscaProximoNumeroTran(
                    identificador.Empresa, 1, PEC_ITEM_ESTOQUE, ITEM_ESTOQUE, 1, "", 0, transaction);
                // A registration date sent by the caller is kept; only a missing one is set to
                // now.
                registros.DtaDoCadastro = registros.DtaDoCadastro != null ? registros.DtaDoCadastro : DateTime.Now;
            }

            // Defaults are applied last, for every tipo, after the key and price fields have been
            // settled.
            registros = ValidaAlgunsCamposStringPecEstoqueCompleto(registros);

            return registros;
        }

        /// <summary>
        /// Fills unset fields with fixed defaults; fields that already have a value are left
        /// untouched, so an explicit value from the caller always wins.
        /// </summary>
        private PecItemEstoqueCompletoModel ValidaAlgunsCamposStringPecEstoqueCompleto(PecItemEstoqueCompletoModel registros)
        {
            if (string.IsNullOrEmpty(registros.ItemEdicao))
            {
                // Without an edition code, one is derived from ItemEstoquePub: CNPUtils.Copy gets
                // start 0 and a length one less than the index of the first '_'. For example,
                // "ABC_1" has '_' at index 3, so the length passed is 2.
                registros.ItemEdicao = CNPUtils.Copy(registros.ItemEstoquePub, 0, registros.ItemEstoquePub.IndexOf('_') - 1);
            }
            // Only null flags are defaulted; a flag already set to any char is kept exactly as
            // sent.
            if (registros.Situacao == null)
            {
                registros.Situacao = 'A';
            }
            if (registros.AcrescimoDesconto == null)
            {
                registros.AcrescimoDesconto = 'S';
            }
            if (registros.ManufaturaPropriaTerceiros == null)
            {
                registros.ManufaturaPropriaTerceiros = 'T';
            }
            if (registros.ArredondaTrunca == null)
            {
                registros.ArredondaTrunca = 'T';
            }
            if (registros.BaseDaTroca == null)
            {
                registros.BaseDaTroca = 'N';
            }
            return registros;
        }
        /// <summary>
        /// Gate for adding or changing stock items: the user passes by holding any one of functions
        /// 39, 47, 326, 377, 518 or 519. The &amp;&amp; chain short-circuits, so checks stop at the
        /// first granted function and later ones are not queried.
        /// </summary>
        private void PermissaoFuncoesPecItemEstoque(IdentificadorBaseAtendimentoModel identificador, IDbTransaction transaction)
        {
            if (
                !funcoesGerais.PermissaoFuncao(identificador.Usuario, 47, transaction) &&
                !funcoesGerais.PermissaoFuncao(identificador.Usuario, 39, transaction) &&
                !funcoesGerais.PermissaoFuncao(identificador.Usuario, 518, transaction) &&
                !funcoesGerais.PermissaoFuncao(identificador.Usuario, 519, transaction) &&
                !funcoesGerais.PermissaoFuncao(identificador.Usuario, 326, transaction) &&
                !funcoesGerais.PermissaoFuncao(identificador.Usuario, 377, transaction))
            {
                throw new BeltaroException("[Erro 2170] Usuário não possui permissão para alterar/incluir itens do estoque. (Funções: 39 ou 47 ou 326 ou 377 ou 518 ou 519)", string.Empty);
            }
        }

        /// <summary>
        /// Builds the maintenance settings for an item; only the Rennotia label is filled, from
        /// ObtemCamposRennotiaMntItemEstoque for the given empresa, revenda and item.
        /// </summary>
        public ObterConfiguracoesManutencaoResponseModel ObterConfiguracoesManutencao(ObterConfiguracoesManutencaoRequestModel filtro, IDbTransaction transaction = null) {
            return new ObterConfiguracoesManutencaoResponseModel() {
                CamposMarcas = new ObterConfiguracoesManutencaoCamposMarcasItemEstoqueModel() {
                    LabelDRTRennotia = this.ObtemCamposRennotiaMntItemEstoque(filtro.Empresa, filtro.Revenda, filtro.ItemEstoque, transaction)
                }
            };
        }

        /// <summary>
        /// Tells the caller whether the item's edition code should be split into parts and, if so,
        /// returns the parts. Required filter fields are checked in order, and the first missing
        /// one raises its own message; zero counts as missing for the numeric ids.
        /// </summary>
        public DesmembraCodigoEdicaoResponseModel DesmembraCodigoEdicao(DesmembraCodigoEdicaoRequestModel filtro) {
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA);
            }

            if (filtro.Revenda == 0)
            {
                throw new BeltaroException(REVENDA_NAO_INFORMADA);
            }

            if (filtro.ItemEstoque == 0)
            {
                throw new BeltaroException("Nenhum item estoque informado!");
            }

            if (string.IsNullOrEmpty(filtro.MarcaItem))
            {
                throw new BeltaroException("Nenhuma marca do item informada!");
            }

            if (filtro.GrupoItem == 0)
            {
                throw new BeltaroException("Nenhuma grupo do item informada!");
            }

            var response = new DesmembraCodigoEdicaoResponseModel()
            {
                Desmembra = GetCodigoEdicaoVWGrupodeMontadora(filtro.Empresa, filtro.Revenda, filtro.MarcaItem, filtro.GrupoItem)
            };

            // CodigoEdicao is filled only when splitting applies, so callers need to check
            // Desmembra first.
            if (response.Desmembra)
            {
                // The stored ITEM_EDICAO is read from the database by empresa and item rather than
                // taken from the filter; revenda plays no part in this lookup.
                var codigoEd = this.GetCodigoEdicao(filtro.Empresa, filtro.ItemEstoque);
                response.CodigoEdicao = this.pecItemEstoqueFuncoes.DesmembraCodigoEdicaoFormula(codigoEd);
            }

            return response;
        }

        private string GetCodigoEdicao(int Empresa, int ItemEstoque)
        {
            var sql = @"SELECT ITEM_EDICAO
                                FROM PEC_ITEM_ESTOQUE pie
                                WHERE ITEM_ESTOQUE = :ItemEstoque
	                                AND EMPRESA = :Empresa";
            return this.DbContext.ExecuteScalar<string>(sql, new { Empresa , ItemEstoque });
        }

        /// <summary>
        /// Save-time check for items that pass the VW-group test. The caller's CodigoEdicao parts,
        /// each trimmed and concatenated as PrefixoPeca, BasicoPeca, SufixoPeca and CorPeca, must
        /// equal the item's stored ITEM_ESTOQUE_PUB exactly. Items outside that test pass without
        /// checks. The method returns an empty string and reports problems only by throwing.
        /// </summary>
        public string ValidacaoCodigoEdicaoVW(SalvarPecItemEstoqueGeralRequestModel filtro, IDbTransaction transaction = null) {
            var retorno = "";

            if (this.GetCodigoEdicaoVWGrupodeMontadora(filtro.ItemEstoque.Empresa, filtro.Revenda, filtro.ItemEstoque.Marca, filtro.ItemEstoque.Grupo))
            {
                // CamposEmBranco lists the blank fields; all of them are reported together in one
                // message, joined by newlines.
                var campo = this.pecItemEstoqueFuncoes.CamposEmBranco(filtro);
                if (campo.IsAny())
                {
                    throw new BeltaroException("Erro ao preencher o(s) seguinte(s) campo(s)" + string.Join(Environment.NewLine, campo.ToArray()), "");
                }

                // The comparison uses the public code already stored for the item, read within the
                // caller's transaction, not a value from the request.
                var itemEstoquePub = GetPecItemEstoqueByItemEstoquePub(filtro.ItemEstoque.Empresa, filtro.ItemEstoque.ItemEstoque, transaction);
                var codigoEdt = "";
                // Without CodigoEdicao the composed code stays empty and matches only an empty
                // stored code. For example, prefix " AB", basic "123", suffix "C " and cor "" give
                // "AB123C".
                if (filtro.CodigoEdicao != null) 
                {
                    codigoEdt = filtro.CodigoEdicao.PrefixoPeca.Trim() + filtro.CodigoEdicao.BasicoPeca.Trim() + filtro.CodigoEdicao.SufixoPeca.Trim() + filtro.CodigoEdicao.CorPeca.Trim();
                }
                if (itemEstoquePub != codigoEdt)
                {
                    throw new BeltaroException("O Código Edição informado não está de acordo com o Código do Fabricante!");
                }
            }
            return retorno;
        }
        /// <summary>
        /// Returns true only when the revenda's marca is "VW" and PecGrupoModulo.GrupoMontadora
        /// accepts the group for the item's marca; the group check is skipped when the marca test
        /// fails.
        /// </summary>
        private bool GetCodigoEdicaoVWGrupodeMontadora(int Empresa, int Revenda, string MarcaItem, int GrupoItem)
        {
            return ((CodEmpresaRevendaModel)this.moduloGerRevenda.ObterDadosMarca(Empresa, Revenda)).Marca == "VW" &&
                new PecGrupoModulo().GrupoMontadora(GrupoItem, MarcaItem);
        }

        /// <summary>
        /// Reads ITEM_ESTOQUE_PUB for one item by empresa and key, within the caller's transaction
        /// when one is given.
        /// </summary>
        private string GetPecItemEstoqueByItemEstoquePub(int Empresa, int ItemEstoque, IDbTransaction transaction = null)
        {
            var sql = @"SELECT ITEM_ESTOQUE_PUB
                                    FROM PEC_ITEM_ESTOQUE
                                    WHERE Empresa = :Empresa
	                                    AND ITEM_ESTOQUE = :ItemEstoque";
            return this.DbContext.ExecuteScalar<string>(sql, new { Empresa, ItemEstoque }, transaction);
        }

        /// <summary>
        /// Each call builds a new fixed list of Rennotia rule codes with their descriptions. The
        /// codes skip numbers, so a rule's position in the list does not follow from its code.
        /// </summary>
        public List<RegraRennotiaModel> GetRegraReferenciaRENNOTIA() {
            return new List<RegraRennotiaModel>() {
                new RegraRennotiaModel() { Regra = "C01", Descricao = "A peça não é mais fornecida. Favor fabricá-la ou adquirir por conta própria se possível ou reparar a peça desmontada." },
                new RegraRennotiaModel() { Regra = "C02", Descricao = "O número do item não é reconhecido pelo fabricante." },
                new RegraRennotiaModel() { Regra = "C03", Descricao = "Número de peça desconhecido. Favor verificar renovar eventualmente pedido." },
                new RegraRennotiaModel() { Regra = "C04", Descricao = "Indicar número do motor com designação de tipo e modelo." },
                new RegraRennotiaModel() { Regra = "C05", Descricao = "Indicar o número do chassi com designação de tipo e modelo." },
                new RegraRennotiaModel() { Regra = "C06", Descricao = "Indicar número da carroceria." },
                new RegraRennotiaModel() { Regra = "C07", Descricao = "Indicar número da fechadura com letras de identificação." },
                new RegraRennotiaModel() { Regra = "C08", Descricao = "Este número não está liberado para manutenção em estoque. Cancelamos portanto o pedido. Favor só encomendá-la em caso de pedido de cliente." },
                new RegraRennotiaModel() { Regra = "C09", Descricao = "Fornecimento por nossa fábrica no estrangeiro. Pedido anulado." },
                new RegraRennotiaModel() { Regra = "C10", Descricao = "Fornecimento suspenso. Este item necessita ainda de um esclarecimento técnico." },
                new RegraRennotiaModel() { Regra = "C11", Descricao = "A peça avulsa não é mais fornecida. Determinar o conjunto imediatamente superior ou então o par." },
                new RegraRennotiaModel() { Regra = "C12", Descricao = "Não é mais fornecida a pega avulsa. Fornecida somente na joga de reparo. Examine o caso e se necessário pega um jogo de reparo." },
                new RegraRennotiaModel() { Regra = "C14", Descricao = "A peça ainda não foi montada, Pedido cancelado." },
                new RegraRennotiaModel() { Regra = "C15", Descricao = "O número não coincide com o número do motor, chassi, carroceria, designação do tipo. Favor verificar e renovar o pedido." },
                new RegraRennotiaModel() { Regra = "C16", Descricao = "Encomenda anulada. Renovar o pedido conforme microficha de peças de reposição mais recente ou circular peças de reposição - informações." },
                new RegraRennotiaModel() { Regra = "C18", Descricao = "A peça não pode ser identificada pelas identificações fornecidas. Favor enviar mais detalhes referentes a emprego, dimensões Etc." },
                new RegraRennotiaModel() { Regra = "C20", Descricao = "O número da peça foi corrigido por nós." },
                new RegraRennotiaModel() { Regra = "C21", Descricao = "A peça fornecida é intercambiável (opcional) com a peça pedida." },
                new RegraRennotiaModel() { Regra = "C22", Descricao = "A peça foi substituída. Fornecemos portanto a execução substitutiva." },
                new RegraRennotiaModel() { Regra = "C23", Descricao = "A peça foi substituída. Fornecemos execução substitutiva com as peças adicionais necessárias." },
                new RegraRennotiaModel() { Regra = "C24", Descricao = "A peça foi substituída. Fornecemos portanto a execução substitutiva, solicitamos retirar do seu estoque as peças necessárias." },
                new RegraRennotiaModel() { Regra = "C28", Descricao = "A peça nova substitui-a a antiga. O inverso não é possível." },
                new RegraRennotiaModel() { Regra = "C30", Descricao = "O número da peça foi modificado para um novo número." },
                new RegraRennotiaModel() { Regra = "C37", Descricao = "Peças solicitadas tem uma versão anterior." },
                new RegraRennotiaModel() { Regra = "C59", Descricao = "Só podemos efetuar o fornecimento se nos for indicado designação exata correção." },
                new RegraRennotiaModel() { Regra = "C99", Descricao = "Peças suplementares em conexão com C23 antes mencionado ou peça avulsa para C25." }
            };
        }

        /// <summary>
        /// Validates a withheld-ICMS total request and throws at the first failure. The revenda
        /// counts as existing only when moduloGerRevenda returns a non-empty CNPJ for it.
        /// </summary>
        public void ValidaCamposFiltro(SalvarICMSRetidoTotalRequestModel filtro)
        {
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException(EMPRESA_NAO_INFORMADA);
            }
            if (filtro.Revenda == 0)
            {
                throw new BeltaroException(REVENDA_NAO_INFORMADA);
            }
            if (string.IsNullOrEmpty(this.moduloGerRevenda.ObterCnpj(filtro.Empresa, filtro.Revenda)))
            {
                throw new BeltaroException("Empresa ou Revenda não existe.");
            }
            if (string.IsNullOrEmpty(filtro.Mes))
            {
                throw new BeltaroException("Informe a Mês.");
            }
            if (string.IsNullOrEmpty(filtro.Ano))
            {
                throw new BeltaroException("Informe a Ano.");
            }
            // Mes must convert to an integer from 1 to 12; text that is not numeric makes
            // Convert.ToInt32 throw its own FormatException instead of raising this message.
            if (string.IsNullOrEmpty(filtro.Mes) ||
                Convert.ToInt32(filtro.Mes) <= 0 ||
                Convert.ToInt32(filtro.Mes) > 12)
            {
                throw new BeltaroException("Mês informado incorreto.");
            }
            // Only the length of Ano is checked here; its content is checked by the date
            // conversion below.
            if (string.IsNullOrEmpty(filtro.Ano) || (filtro.Ano.Length > 4))
            {
                throw new BeltaroException("Ano informado incorreto, informe os 4 digítos do ano (YYYY).");
            }
            // The date string is day/month/year and is parsed with the current culture, so the
            // check depends on the thread culture accepting that order. The current month and
            // later ones are rejected, which limits entries to closed months.
            var dataConvertida = Convert.ToDateTime("01/" + filtro.Mes + "/" + filtro.Ano);
            if (dataConvertida.Date >= new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1))
            {
                throw new BeltaroException("Não é permitido informar valores no Mês e Ano acessado ou superior.");
            }
            // Both totals must be strictly positive, so zero is rejected along with negative
            // values.
            if (filtro.ValorICMSRetido <= 0)
            {
                throw new BeltaroException("Informe o Valor Tot. ICMS Retido.");
            }
            if (filtro.BaseICMSRetidoTotal <= 0)
            {
                throw new BeltaroException("Informe o Valor Base Tot. ICMS Retido.");
            }
        }

        /// <summary>
        /// Saves the monthly withheld-ICMS total for an item, either altering an existing entry or
        /// including a new one. A call without the matching confirmation flag never writes; it
        /// throws OP_CONF with the question. The caller must then repeat the request with
        /// PerguntaConfirmaAlteracaoIcmsRetido or PerguntaConfirmaInclusaoIcmsRetido set.
        /// </summary>
        public string SalvarICMSRetidoTotal(SalvarICMSRetidoTotalRequestModel filtro)
        {
            this.ValidaCamposFiltro(filtro);
            string retorno;
            // ValidaCamposFiltro has already run, so Mes and Ano reach the Int16 conversions only
            // after they passed its checks.
            if (pecEstoqueInicialModulo.ExisteIcmsRetido(new PecEstoqueInicialRequestModel {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Mes = Convert.ToInt16(filtro.Mes),
                Ano = Convert.ToInt16(filtro.Ano),
                ItemEstoque = filtro.ItemEstoque
            })) { 
                // The stored totals are used only to show the old values beside the new ones in
                // the confirmation text.
                var existente = this.pecEstoqueInicialModulo.ObterICMSRetidoTotalAtual(new PecEstoqueInicialRequestModel {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    Mes = Convert.ToInt16(filtro.Mes),
                    Ano = Convert.ToInt16(filtro.Ano),
                    ItemEstoque = filtro.ItemEstoque
                });

                if (!filtro.PerguntaConfirmaAlteracaoIcmsRetido)
                {
                    // Amounts are formatted with "N2" in pt-BR whatever the server culture, so
                    // 1234.5 appears as "1.234,50".
                    var perguntaConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                    $"Confirma a alteração do item {filtro.ItemEstoque} :" + Environment.NewLine +
                    $"- Empresa/Revenda:  {filtro.Empresa}. {filtro.Revenda}" + Environment.NewLine +
                    $"- Mês/Ano:  {filtro.Mes}/{filtro.Ano}" + Environment.NewLine + Environment.NewLine +
                    $"De:" + Environment.NewLine +
                    $"Tot. ICMS Retido:  {existente.ValIcmsRetido.ToString("N2", new CultureInfo("pt-BR"))}" + Environment.NewLine +
                    $"Tot. Base ICMS Retido:  {existente.BaseIcmsRetido.ToString("N2", new CultureInfo("pt-BR"))}" + Environment.NewLine + Environment.NewLine +
                    $"Para:" + Environment.NewLine +
                    $"Tot. ICMS Retido:  {filtro.ValorICMSRetido.ToString("N2", new CultureInfo("pt-BR"))}" + Environment.NewLine +
                    $"Tot. Base ICMS Retido:  {filtro.BaseICMSRetidoTotal.ToString("N2", new CultureInfo("pt-BR"))}");

                    // The question travels as an exception with code 208, so nothing is saved on
                    // this pass.
                    throw new BeltaroException(OP_CONF, "", null, 208, "", perguntaConfirmacao);
                }

                retorno = this.pecEstoqueInicialModulo.AlterarIcmsRetido(filtro);
            }
            else
            {

                // Inclusion has its own confirmation flag, so a confirmation given for an
                // alteration does not cover an inclusion.
                if (!filtro.PerguntaConfirmaInclusaoIcmsRetido)
                {
                    var perguntaConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                    $"Confirma a Inclusão do item {filtro.ItemEstoque} :" + Environment.NewLine +
                    $"- Empresa/Revenda:  {filtro.Empresa}. {filtro.Revenda}" + Environment.NewLine +
                    $"- Mês/Ano:  {filtro.Mes}/{filtro.Ano}" + Environment.NewLine + Environment.NewLine +
                    $"Tot. ICMS Retido:  {filtro.ValorICMSRetido.ToString("N2", new CultureInfo("pt-BR"))}" + Environment.NewLine +
                    $"Tot. Base ICMS Retido:  {filtro.BaseICMSRetidoTotal.ToString("N2", new CultureInfo("pt-BR"))}");

                    throw new BeltaroException(OP_CONF, "", null, 208, "", perguntaConfirmacao);
                }
                retorno = this.pecEstoqueInicialModulo.InclusaoIcmsRetido(filtro);
            }
            return retorno;
        }

        /// <summary>
        /// Fills the NCM tax fields of response from the fiscal classification. Any OrigemPeca
        /// other than 'N' takes the import rates; 'N' zeroes the import values and picks IPI by
        /// CodigoExtarifario. Null rates become 0, and decimals are converted to double.
        /// </summary>
        public void InicializaImpostoNcmResponse(AtualizaImpostoNcmResponseModel response,AtualizaImpostoNcmRequestModel filtro, PecClassFiscalModel resultClassFiscal)
        {
            if (filtro.OrigemPeca != 'N')
            {
                // The PIS/COFINS bases are set only when CodigoExtarifario is 0; otherwise the
                // response keeps whatever values it already held.
                if (filtro.CodigoExtarifario == 0)
                {
                    response.BasePis = (double)(resultClassFiscal.BasePisImp ?? 0);
                    response.BaseCofins = (double)(resultClassFiscal.BaseCofinsImp ?? 0);
                }
                response.PctPisImporta = (double)(resultClassFiscal.AliqPisImp ?? 0);
                response.PctCofinsImporta = (double)(resultClassFiscal.AliqCofinsImp ?? 0);
                response.ImpostoImportacao = (double)(resultClassFiscal.ImpostoImportacao ?? 0);
                response.AliqMajoracaoCofins = (double)(resultClassFiscal.AliqMajoracaoCofins ?? 0);
                response.AliquotaIpi = (double)(resultClassFiscal.AliqIpiImp ?? 0);
            }
            else
            {
                // The national IPI rate is the default. A positive CodigoExtarifario equal to one
                // of the three configured codes replaces it with that slot's rate, and because the
                // checks run in order, a later matching slot wins. For example, a code equal to
                // CodigoExtarifario2 uses PctIpiExtarifario2, while code 0 never matches any slot.
                var pctIpi = resultClassFiscal.AliqIpiNac;
                if (filtro.CodigoExtarifario == resultClassFiscal.CodigoExtarifario1 && filtro.CodigoExtarifario > 0)
                    pctIpi = resultClassFiscal.PctIpiExtarifario1;
                if (filtro.CodigoExtarifario == resultClassFiscal.CodigoExtarifario2 && filtro.CodigoExtarifario > 0)
                    pctIpi = resultClassFiscal.PctIpiExtarifario2;
                if (filtro.CodigoExtarifario == resultClassFiscal.CodigoExtarifario3 && filtro.CodigoExtarifario > 0)
                    pctIpi = resultClassFiscal.PctIpiExtarifario3;

                // Import-only rates are cleared for national parts, so no import values remain in
                // the response.
                response.PctPisImporta = 0;
                response.PctCofinsImporta = 0;
                response.ImpostoImportacao = 0;
                response.AliqMajoracaoCofins = 0;

                if (filtro.CodigoExtarifario == 0)
                {
                    response.BasePis = (double)(resultClassFiscal.BasePisImp ?? 0);
                    response.BaseCofins = (double)(resultClassFiscal.BaseCofinsNac ?? 0);
                }
                response.AliquotaIpi = (double)(pctIpi ?? 0);
            }
        }
    }
}
