/*
 * Builds SQL text and runs it through the shared Conexao instance to read, insert, update and
 * delete the returns of a proposal negotiation (VEI_RETORNO rows) and the credit and debit account
 * lines under each return (VEI_RETORNO_CONTA). Every write path first reloads the proposal with
 * ParametrosPropostaFI, applies VerificaCondicoesParaEditarRetorno and the user's function grants
 * from UsuariosModulo.VerificaFuncao, and only then builds and executes its statement. After an
 * account line changes, AtualizaRetornoEComissao recomputes the return's net value and commission
 * from the remaining lines. Rule violations surface as BeltaroException with CodigoStatusWarning.
 * Requests that need the user's consent throw a BeltaroException with CodigoStatusRetry and a
 * yes/no dialog, so the caller can repeat the call with the opposite insert/edit flag.
 */
using System.Data;
using System.Globalization;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    /// <summary>
    /// Keeps no per-request state: the only field is the FuncoesGerais helper used for change
    /// logging, and every method reads current data from the database when it is called, so results
    /// never depend on an earlier call on the same instance.
    /// </summary>
    public class PropostaModulo
    {
        /// <summary>
        /// Status placed on every rule-violation BeltaroException thrown in this class: missing
        /// proposal or return, missing function grant, a proposal that refuses entries or is
        /// rejected, an account not valid for the return type, and a duplicate account line.
        /// </summary>
        public const int CodigoStatusWarning = 412;
        /// <summary>
        /// Status placed only by GeraExcecaoDeConfirmacao, so a caller can tell a request for
        /// confirmation apart from a real failure by this value alone and then resend the same
        /// request with the other choice.
        /// </summary>
        public const int CodigoStatusRetry = 208;
        /// <summary>
        /// Writes the change-log entries for VEI_RETORNO in DeleteRetornoPropostaFI and
        /// SalvaRetorno; no other method in this class touches it.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new();

        #region Consultas e funções generalizadas da proposta
        /// <summary>
        /// Asks UsuariosModulo once per function code, in the array's order, and keeps one entry
        /// for each code that produced an object. A null answer drops that code, so the list holds
        /// between zero and four entries. Entries are kept whether or not UsuarioPossuiFuncao is
        /// "S", so the caller must test that flag itself.
        /// </summary>
        public List<RespostaFuncao> VerificaFuncoes(int codigoUsuario)
        {
            // Codes 331, 74 and 193 are also tested directly in MontaSqlRetornosPropostaFI and in
            // the save and delete checks below; changing a code here without changing it there
            // would make this list disagree with what those methods enforce.
            int[] funcoes = { 74, 87, 193, 331 };
            List<RespostaFuncao> respostaTemp = new();
            foreach (int function in funcoes)
            {
                RespostaFuncao resposta = UsuariosModulo.VerificaFuncao(codigoUsuario, function);
                if (resposta != null)
                {
                    // Same " F I " to " F&I " rewrite used in every function-related error message
                    // in this class; DescricaoFuncao must not be null for this call to work.
                    resposta.DescricaoFuncao = resposta.DescricaoFuncao.Replace(" F I ", " F&I ");
                    respostaTemp.Add(resposta);
                }
            }

            return respostaTemp;
        }

        /// <summary>
        /// Configures a SelRegistro over the return types linked to this user in this company, runs
        /// it and returns the executed instance. DISTINCT keeps each type on one row even if the
        /// link table holds repeats, and the previous choice is handed in through fSelecionados.
        /// </summary>
        public SelRegistro SelecionaTipoRetorno(int empresa, int codigoUsuario, string selecionado)
        {
            SelRegistro registro = new SelRegistro();
            registro.fChaveTipoString = false;
            // The two semicolon-separated captions match the Colunas array one to one and in the
            // same order as the two selected columns.
            registro.fCampoChave = "Cód.;Descrição";
            registro.Colunas = new string[] { "Cód.", "Descrição" };
            registro.fCommandText = $@" SELECT DISTINCT T.TIPO_RETORNO, T.DES_TIPO_RETORNO FROM VEI_TIPO_RETORNO_USUARIO U, VEI_TIPO_RETORNO T
                                        WHERE U.EMPRESA = T.EMPRESA AND U.TIPO_RETORNO = T.TIPO_RETORNO AND U.EMPRESA = {empresa} AND U.USUARIO = {codigoUsuario}
                                        ORDER BY T.TIPO_RETORNO";
            registro.fIndice = 0;
            registro.fMultiplaEscolha = false;
            registro.fSelecionados = selecionado;

            // execute runs only after every property above is set; the same instance, now
            // executed, is what the caller receives.
            registro.execute();
            return registro;
        }

        /// <summary>
        /// All the setup comes from FatVendedorModulo.SelRegistroBuscaVendedor; this method only
        /// adds the execute call, so the SelRegistro it returns has already run.
        /// </summary>
        public SelRegistro SelecionaVendedorAgregado(FatVendedorSelRegistro usuarioVendedor)
        {
            var registro = FatVendedorModulo.SelRegistroBuscaVendedor(usuarioVendedor);
            registro.execute();
            return registro;
        }


        /// <summary>
        /// Loads the motives for the proposal type through GerMotivoModulo with the two flags fixed
        /// at true and false, then sorts the list in place ascending by Motivo using its CompareTo.
        /// </summary>
        public List<GerMotivoModel> SelecionaMotivos(int empresa, int revenda, string tipoProposta)
        {
            List<GerMotivoModel> motivos = new GerMotivoModulo().SelecionarMotivo(empresa, revenda, tipoProposta, true, false);
            motivos.Sort((GerMotivoModel a, GerMotivoModel b) => { return a.Motivo.CompareTo(b.Motivo); });
            return motivos;
        }
        #endregion

        #region Consultas e funções de retornos associados a uma proposta
        /// <summary>
        /// Builds a query for one proposal negotiation. Contact, proposal and negotiation are
        /// inner-joined, so a negotiation lacking its proposal or contact yields no row; seller,
        /// vehicle, model, client and vehicle situation are outer-joined and may come back null.
        /// The CASE expressions return '' rather than NULL for client name and model when no client
        /// or vehicle is linked. The four filter values are written into the text as numbers, and
        /// line breaks are removed before returning, as in every SQL builder here.
        /// </summary>
        public string MontaSqlParametrosPropostaFI(FiltroPropostaFIModel filtro)
        {
            return $@"SELECT 
                        P.EMPRESA Empresa,
                        P.REVENDA Revenda,
                        P.PROPOSTA Proposta,
                        N.NEGOCIACAO Negociacao,
                        P.TIPO_VENDA TipoVenda, 
                        C.CLIENTE Cliente,
                        CASE 
                            WHEN C.CLIENTE IS NOT NULL 
                            THEN FC.NOME 
                            ELSE ''
                        END NomeCliente,
                        CASE
                            WHEN V.VEICULO IS NOT NULL 
                            THEN M.DES_MODELO 
                            ELSE ''
                        END Modelo,
                        P.VEICULO Veiculo, 
                        P.SITUACAO Situacao,
                        V.VAL_COMISSAO_CONCESSIONARIA Bonus,
                        V.REVENDA_ORIGEM RevendaOrigem,
                        S.LOCALIZACAO Localizacao, 
                        S.ACEITA_LANCAMENTO AceitaLancamento,
                        P.VENDEDOR Vendedor,
                        E.NOME NomeVendedor
                        FROM CAC_CONTATO C
                        INNER JOIN VEI_PROPOSTA P       ON (C.EMPRESA    = P.EMPRESA AND C.REVENDA    = P.REVENDA AND C.CONTATO    = P.CONTATO)
                        INNER JOIN VEI_NEGOCIACAO N     ON (P.EMPRESA    = N.EMPRESA AND P.REVENDA    = N.REVENDA AND P.PROPOSTA   = N.PROPOSTA)
                        LEFT OUTER JOIN FAT_VENDEDOR E  ON (P.EMPRESA    = E.EMPRESA AND P.REVENDA    = E.REVENDA AND P.VENDEDOR   = E.VENDEDOR)
                        LEFT OUTER JOIN VEI_VEICULO V   ON (P.EMPRESA    = V.EMPRESA AND P.VEICULO    = V.VEICULO)
                        LEFT OUTER JOIN VEI_MODELO M    ON (V.EMPRESA    = M.EMPRESA AND V.MODELO     = M.MODELO)
                        LEFT OUTER JOIN FAT_CLIENTE FC  ON (FC.CLIENTE   = C.CLIENTE)
                        LEFT OUTER JOIN VEI_SITUACAO S  ON (V.EMPRESA    = S.EMPRESA AND V.SITUACAO   = S.SITUACAO)
                        WHERE N.EMPRESA    = {filtro.Empresa}
                            AND N.REVENDA  = {filtro.Revenda}
                            AND N.PROPOSTA = {filtro.Proposta}
                            AND N.NEGOCIACAO = {filtro.Negociacao} ".Replace("\r\n", "");
        }

        public string MontaSqlContaReferencia(FiltroContaFIModel filtro)
        {
            string sql = $@"SELECT 
                    EMPRESA Empresa,
                    CONTA Conta,
                    DES_CONTA DescricaoConta,
                    TIPO_RETORNO TipoRetorno,
                    TIPO_LCTO TipoLancamento, 
                    {filtro.Bonus.ToString("F2", CultureInfo.InvariantCulture)} Bonus,
                    CASE WHEN TIPO_RETORNO = 'B' THEN                    
                        CASE WHEN COALESCE (VAL_CONTA_FI, 0) = 0 THEN COALESCE ({filtro.Bonus.ToString("F2", CultureInfo.InvariantCulture)}, 0) ELSE VAL_CONTA_FI END 
                        ELSE VAL_CONTA_FI END ValorDefault 
                    FROM VEI_CONTA_FI 
                    WHERE EMPRESA = {filtro.Empresa} ";

            // A null or blank TipoRetorno adds no condition, so accounts of every return type come
            // back; a given type also matches accounts that have no return type at all.
            if (filtro.TipoRetorno != null && filtro.TipoRetorno.Trim().Length > 0)
            {
                sql +=
                    " AND (TIPO_RETORNO = '"
                        + EscapaTexto(filtro.TipoRetorno)
                        + "' OR TIPO_RETORNO IS NULL) ";
            }
            // "*" as the requested entry type means any type and adds no condition. Otherwise
            // accounts stored with '*' match every requested type as well. A null TipoLancamento
            // is not "*", and EscapaTexto passes null through, so the condition becomes TIPO_LCTO
            // = '' OR TIPO_LCTO = '*'.
            if (filtro.TipoLancamento != "*")
            {
                sql +=
                    " AND (TIPO_LCTO = '"
                        + EscapaTexto(filtro.TipoLancamento)
                        + "' OR TIPO_LCTO = '*') ";
            }

            sql += " ORDER BY DES_CONTA";
            sql = sql.Replace("\r\n","");
            return sql;
        }

        /// <summary>
        /// Runs the query from MontaSqlContaReferencia; each column carries an alias named like a
        /// ContaFIModel property, which is how rows are mapped to the list.
        /// </summary>
        public List<ContaFIModel> ListaContaReferencia(FiltroContaFIModel filtro)
        {
            return Conexao.GetInstance().ObterLista<ContaFIModel>(MontaSqlContaReferencia(filtro), true);
        }

        /// <summary>
        /// Loads the proposal header used by every edit and delete path. AceitaLancamento is forced
        /// to "S" when the sale type is not "N" or when no vehicle is linked, so the vehicle
        /// situation's flag only matters for type "N" proposals with a vehicle. Example: type "N",
        /// vehicle present, situation flag "N" keeps "N", and VerificaCondicoesParaEditarRetorno
        /// then refuses any change; the same proposal as type "U" becomes "S".
        /// </summary>
        public PropostaFIModel ParametrosPropostaFI(FiltroPropostaFIModel filtro)
        {
            PropostaFIModel proposta = Conexao.GetInstance().Obter<PropostaFIModel>(MontaSqlParametrosPropostaFI(filtro), true);
            // A missing proposal or negotiation is raised as a warning exception rather than
            // returned as null, so callers use the result without a null check.
            if (proposta == null)
            {
                throw new BeltaroException($"Não existe proposta/negociação número {filtro.Proposta}/{filtro.Negociacao} em {filtro.Empresa}.{filtro.Revenda}", "", null, CodigoStatusWarning);
            }
            if (proposta.TipoVenda != "N")
            {
                proposta.AceitaLancamento = "S";
            }

            // Both a null and an empty Veiculo count as no vehicle.
            if (proposta.Veiculo == null || proposta.Veiculo.Length == 0)
            {
                proposta.AceitaLancamento = "S";
            }

            return proposta;
        }

        /// <summary>
        /// Lists the returns of one negotiation with their type description. Users who hold
        /// function 331 see every return type; for anyone else an extra inner join against
        /// VEI_TIPO_RETORNO_USUARIO keeps only the types linked to that user, the same link table
        /// SelecionaTipoRetorno reads. RetornosPropostaFI uses this for the summary list.
        /// </summary>
        public string MontaSqlRetornosPropostaFI(FiltroPropostaFIModel filtro, int usuario)
        {
            // The join text is placed right after the comma-separated FROM list, so it attaches to
            // VTR; VerificaFuncao must return an object here, since its flag is read directly.
            string filtroUsuario = UsuariosModulo.VerificaFuncao(usuario, 331).UsuarioPossuiFuncao == "S" ? "" : $@" INNER JOIN VEI_TIPO_RETORNO_USUARIO VU ON VTR.EMPRESA = VU.EMPRESA AND VTR.TIPO_RETORNO = VU.TIPO_RETORNO AND VU.USUARIO = {usuario} ";
            // VTR.EMPRESA is pinned on its own because the old-style join links VR and VTR on
            // TIPO_RETORNO only; without it a type code shared by several companies would repeat
            // each return.
            return $@"SELECT 
                    VR.EMPRESA Empresa,
                    VR.REVENDA Revenda,
                    VR.PROPOSTA Proposta,
                    VR.NEGOCIACAO Negociacao,
                    VR.SEQUENCIA Sequencia,
                    VR.TIPO_RETORNO TipoRetorno,
                    VTR.DES_TIPO_RETORNO DescricaoTipoRetorno,
                    VR.VAL_RETORNO Retorno,
                    VR.SITUACAO Situacao,
                    VR.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                    VR.SERIE_NOTA_FISCAL SerieNotaFiscal
                FROM VEI_RETORNO VR, VEI_TIPO_RETORNO VTR {filtroUsuario}
                WHERE VR.EMPRESA = {filtro.Empresa} 
                    AND VTR.EMPRESA = {filtro.Empresa}
                    AND VR.REVENDA = {filtro.Revenda}
                    AND VR.PROPOSTA = {filtro.Proposta}
                    AND VR.NEGOCIACAO = {filtro.Negociacao}
                    AND VR.TIPO_RETORNO = VTR.TIPO_RETORNO
                ORDER BY SEQUENCIA".Replace("\r\n", "");
        }

        /// <summary>
        /// Lists the account lines of one return for one entry type, with each account's
        /// description and return type taken from VEI_CONTA_FI. The inner join drops any line whose
        /// account is not registered in VEI_CONTA_FI for that company.
        /// </summary>
        public string MontaSqlContasRetornoFI(FiltroPropostaFIModel filtro, int sequencia, string tipoLancamento)
        {
            return $@"SELECT 
                    VRC.EMPRESA Empresa,
                    VRC.REVENDA Revenda,
                    VRC.PROPOSTA Proposta,
                    VRC.NEGOCIACAO Negociacao,
                    VRC.SEQUENCIA Sequencia,
                    VRC.CONTA Conta,
                    VC.DES_CONTA DescricaoConta,
                    VC.TIPO_RETORNO TipoRetorno,
                    VRC.TIPO_LCTO TipoLancamento,
                    VRC.VALOR Valor
                FROM VEI_RETORNO_CONTA VRC
                    INNER JOIN VEI_CONTA_FI VC ON VRC.EMPRESA = VC.EMPRESA AND VRC.CONTA = VC.CONTA
                WHERE
                    VRC.EMPRESA = {filtro.Empresa} 
                    AND VRC.REVENDA = {filtro.Revenda}
                    AND VRC.PROPOSTA = {filtro.Proposta}
                    AND VRC.NEGOCIACAO = {filtro.Negociacao}
                    AND VRC.SEQUENCIA = {sequencia}
                    AND VRC.TIPO_LCTO = '{EscapaTexto(tipoLancamento)}' ".Replace("\r\n", "");
        }

        /// <summary>
        /// Credit lines ("C") of one return; SalvaContaRetorno labels these as receita.
        /// </summary>
        public List<ContaRetornoFIModel> GetReceitasRetorno(FiltroPropostaFIModel filtro, int sequencia)
        {
            return Conexao.GetInstance().ObterLista<ContaRetornoFIModel>(MontaSqlContasRetornoFI(filtro, sequencia, "C"), true);
        }

        /// <summary>
        /// Debit lines ("D") of one return; these are the amounts AtualizaRetornoEComissao
        /// subtracts from the credits.
        /// </summary>
        public List<ContaRetornoFIModel> GetDespesasRetorno(FiltroPropostaFIModel filtro, int sequencia)
        {
            return Conexao.GetInstance().ObterLista<ContaRetornoFIModel>(MontaSqlContasRetornoFI(filtro, sequencia, "D"), true);
        }

        /// <summary>
        /// Returns, without executing it, the UPDATE or INSERT for a return, and runs no permission
        /// or confirmation checks, unlike SalvaRetorno. With a Sequencia it looks the row up
        /// through the short detail query; a found row gives an UPDATE, anything else an INSERT.
        /// With no Sequencia it numbers the new return as the negotiation's highest sequence plus
        /// one and writes that number back into retorno, so the caller's object changes.
        /// </summary>
        public string SqlSalvaRetorno(PropostaFIModel proposta, DetalhesRetornoFIModel retorno, int usuario)
        {
            DetalhesRetornoFIModel retornoOriginal = null;
            if (retorno.Sequencia.HasValue)
            {
                // The short overload builds its WHERE from retorno's own keys; a null result sends
                // the flow to the INSERT branch.
                retornoOriginal = (DetalhesRetornoFIModel)Conexao.GetInstance().Obter<DetalhesRetornoFIModel>(MontaSqlRetornosPropostaFI(retorno), true);
            }

            string sql = "";
            if (retornoOriginal != null)
            {
                sql = MontaSqlUpdateRetorno(retorno);
            }
            else
            {
                // A Sequencia that was given but not found is kept as sent, so the INSERT uses
                // that number unchanged.
                if (!retorno.Sequencia.HasValue)
                {
                    IdAssociadoModel ret = Conexao.GetInstance().Obter<IdAssociadoModel>(
                        @$"SELECT coalesce(max(sequencia),0) Valor 
                                FROM VEI_RETORNO WHERE
                                    EMPRESA = {retorno.Empresa} AND REVENDA = {retorno.Revenda} 
                                    AND PROPOSTA = {retorno.Proposta} AND NEGOCIACAO = {retorno.Negociacao}",
                        false
                    );
                    // COALESCE turns an empty negotiation into 0, so the first return gets 1;
                    // existing sequences 1 and 3 give 4, and gaps are never refilled.
                    retorno.Sequencia = ret.Valor + 1;
                }
                sql = MontaSqlInsertRetorno(retorno);
            }
            return sql;
        }

        /// <summary>
        /// Recomputes a return from its account lines: VAL_RETORNO becomes the sum of credits minus
        /// the sum of debits, and when a percentage is given VAL_COMISSAO becomes that share of the
        /// net. Example: credits 1000.00, debits 250.00 and 10 percent give VAL_RETORNO 750.00 and
        /// VAL_COMISSAO 75.00. With no percentage VAL_COMISSAO is left as stored. Returns the
        /// number of rows the UPDATE affected.
        /// </summary>
        private int AtualizaRetornoEComissao(FiltroPropostaFIModel filtroProposta, int sequencia, double? comissaoPercentual)
        {
            // Both sums come from MontaSqlValorRetornosFI; an aggregate without GROUP BY always
            // yields one row, so Obter has a row to read even when the return has no lines.
            ValorAssociadoModel valReceitas = Conexao.GetInstance().Obter<ValorAssociadoModel>(MontaSqlValorRetornosFI(filtroProposta, sequencia, "C"), false);
            ValorAssociadoModel valDespesas = Conexao.GetInstance().Obter<ValorAssociadoModel>(MontaSqlValorRetornosFI(filtroProposta, sequencia, "D"), false);
            double valorLiquido = valReceitas.Valor - valDespesas.Valor;
            string acrescentaCampo = "";
            if (comissaoPercentual.HasValue)
            {
                // Rounding only happens when formatting with F2 below, so a net of 333.33 at 10
                // percent stores 33.33.
                double valorComissao = (valorLiquido * comissaoPercentual.Value) / 100.0;
                acrescentaCampo = ", VAL_COMISSAO = " + valorComissao.ToString("F2", CultureInfo.InvariantCulture) + " ";
            }
            string sql = $@"UPDATE VEI_RETORNO SET VAL_RETORNO = {valorLiquido.ToString("F2", CultureInfo.InvariantCulture)} {acrescentaCampo} WHERE
                    EMPRESA = {filtroProposta.Empresa}
                    AND REVENDA = {filtroProposta.Revenda}
                    AND PROPOSTA = {filtroProposta.Proposta}
                    AND NEGOCIACAO = {filtroProposta.Negociacao}
                    AND SEQUENCIA = {sequencia}";

            sql = sql.Replace("\r\n", "");
            return Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Inserts or edits one account line of an existing return and then recomputes that
        /// return's totals. It requires the return to exist, function 74 when the return carries an
        /// invoice number, and an account valid for the return type and entry type. contaOriginal
        /// names the line being edited and defaults to the new account number, so an edit that
        /// changes the account must pass the old number here. insereNovo states the caller's intent
        /// and is checked against what actually exists.
        /// </summary>
        public string SalvaContaRetorno(PropostaFIModel proposta, ContaRetornoFIModel contaRetorno, int usuario, bool insereNovo, int? contaOriginal)
        {
            if (!contaOriginal.HasValue)
            {
                contaOriginal = contaRetorno.Conta;
            }
            // Only the four keys are taken from the argument; every later check uses this fresh
            // row, including AceitaLancamento as adjusted by ParametrosPropostaFI.
            proposta = ParametrosPropostaFI(new FiltroPropostaFIModel()
            {
                Empresa = proposta.Empresa,
                Revenda = proposta.Revenda,
                Proposta = proposta.Proposta,
                Negociacao = proposta.Negociacao
            });
            // Throws when the proposal refuses entries, when the vehicle is at location "V" and
            // the user lacks function 193, or when the proposal's situation is "8".
            VerificaCondicoesParaEditarRetorno(proposta, usuario);

            // Verificação se retorno existe
            string sql = MontaSqlRetornosPropostaFICompleto(proposta, contaRetorno.Sequencia);
            // The complete query inner-joins VEI_TIPO_RETORNO, so a return whose type has no row
            // there is reported as not existing.
            DetalhesRetornoFIModel retornoOriginal = (DetalhesRetornoFIModel)Conexao.GetInstance().Obter<DetalhesRetornoFIModel>(sql, true);
            if (retornoOriginal == null)
            {
                throw new BeltaroException($"Retorno com sequencia {contaRetorno.Sequencia} não existe na proposta {proposta.Proposta}/{proposta.Negociacao} em {proposta.Empresa}.{proposta.Revenda}", "", null, CodigoStatusWarning);
            }

            // Verificação se o usuário pode gravar numa nota fiscal emitida
            if (retornoOriginal.NumeroNotaFiscal.HasValue)
            {
                RespostaFuncao resposta = UsuariosModulo.VerificaFuncao(usuario, 74);
                if (resposta.UsuarioPossuiFuncao != "S")
                {
                    throw new BeltaroException("Você não tem a função 74-" + resposta.DescricaoFuncao.Replace(" F I ", " F&I ") + " para excluir um retorno com nota fiscal já emitida.", "", null, CodigoStatusWarning);
                }
            }

            // Verificação se a conta realmente existe e se pertence ao retorno
            var filtroConta = new FiltroContaFIModel();
            // The account check uses the proposal's bonus with the return type and entry type sent
            // by the caller, the same filter shape ListaContaReferencia accepts.
            filtroConta.Bonus = proposta.Bonus;
            filtroConta.Empresa = proposta.Empresa;
            filtroConta.TipoLancamento = contaRetorno.TipoLancamento;
            filtroConta.TipoRetorno = contaRetorno.TipoRetorno;

            List<ContaFIModel> listaContas = Conexao.GetInstance().ObterLista<ContaFIModel>(MontaSqlContaReferencia(filtroConta), true);
            // An empty list means no account fits that return type and entry type at all, which is
            // reported before checking the specific account.
            if (listaContas == null || listaContas.Count == 0)
            {
                throw new BeltaroException($"Retorno tipo {filtroConta.TipoRetorno} não possui conta associada do tipo {filtroConta.TipoLancamento} em {filtroConta.Empresa}", "", null, CodigoStatusWarning);
            }

            // The KeyNotFoundException is only a signal: the catch below wraps it, or any other
            // error from Find, in a warning BeltaroException naming the account.
            try
            {
                if (listaContas.Find(item => item.Conta == contaRetorno.Conta) == null)
                {
                    throw new KeyNotFoundException();
                }
            }
            catch (Exception erro)
            {
                throw new BeltaroException(
                    erro,
                    $"Conta {contaRetorno.Conta}/{filtroConta.TipoLancamento} não está associada ao tipo {filtroConta.TipoRetorno} em {filtroConta.Empresa}",
                    "",
                    null,
                    CodigoStatusWarning
                );
            }

            // Verificação se a conta pertence ao retorno ou se a inserção da mesma causará duplicidade

            string tipoConta = contaRetorno.TipoLancamento == "C" ? "receita" : "despesa";
            // Keys for the line lookup below and for the recompute after the write.
            FiltroPropostaFIModel filtroProposta = new FiltroPropostaFIModel();
            filtroProposta.Empresa = proposta.Empresa;
            filtroProposta.Negociacao = proposta.Negociacao;
            filtroProposta.Proposta = proposta.Proposta;
            filtroProposta.Revenda = proposta.Revenda;
            // Only lines of the same entry type are loaded, so a credit and a debit on the same
            // account never count as duplicates of each other.
            List<ContaRetornoFIModel> listaContasRetorno = Conexao.GetInstance().ObterLista<ContaRetornoFIModel>(MontaSqlContasRetornoFI(filtroProposta, contaRetorno.Sequencia, contaRetorno.TipoLancamento), true);

            string sqlInsereUpdateContaRetorno = "";
            try
            {
                // Decision: if contaOriginal is not among the return's lines, build an INSERT, and
                // ask to insert instead when the caller meant to edit; if it is there, build an
                // UPDATE matched on contaOriginal, and ask to edit instead when the caller meant
                // to insert. Example: editing account 10 into 12 while 12 already exists is
                // refused before any statement runs.
                if (listaContasRetorno.Find(item => item.Conta == contaOriginal.Value) == null)
                {
                    sqlInsereUpdateContaRetorno = $@"INSERT INTO VEI_RETORNO_CONTA (EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, SEQUENCIA, CONTA, TIPO_LCTO, VALOR) 
                    VALUES ({proposta.Empresa}, {proposta.Revenda}, {proposta.Proposta}, {proposta.Negociacao},
                        {contaRetorno.Sequencia}, {contaRetorno.Conta}, '{EscapaTexto(contaRetorno.TipoLancamento)}', 
                        {contaRetorno.Valor.ToString("F2", CultureInfo.InvariantCulture)})";
                    if (!insereNovo)
                    {
                        // Throwing here means the INSERT just built never runs; after consent the
                        // caller repeats the request with insereNovo true and reaches the write.
                        GeraExcecaoDeConfirmacao($"Você está tentando editar uma {tipoConta} da conta {contaRetorno.DescricaoConta} num retorno ({contaRetorno.Sequencia}) da proposta {proposta.Proposta}/{proposta.Negociacao} que ainda não possui essa {tipoConta}. Deseja inserir a conta ao invés de editar?");
                    }
                }
                else
                {
                    // Renaming is refused when another line of the same entry type already uses
                    // the new number; keeping the same number skips this test.
                    if (contaRetorno.Conta != contaOriginal.Value && listaContasRetorno.Find(item => item.Conta == contaRetorno.Conta) != null)
                    {
                        throw new BeltaroException($"Não é possível transformar a conta {contaOriginal.Value} em {contaRetorno.Conta} pois já existe outra {tipoConta} dessa conta no retorno {contaRetorno.Sequencia} da proposta {proposta.Proposta}/{proposta.Negociacao}", "", null, CodigoStatusWarning);
                    }
                    // The WHERE matches the old account number and SET writes the new one, so this
                    // one statement both renames and revalues the line.
                    sqlInsereUpdateContaRetorno =
                    $@"UPDATE VEI_RETORNO_CONTA SET VALOR = {contaRetorno.Valor.ToString("F2", CultureInfo.InvariantCulture)}, 
                            CONTA = {contaRetorno.Conta} 
                        WHERE
                            EMPRESA = {proposta.Empresa}
                            AND REVENDA = {proposta.Revenda}
                            AND PROPOSTA = {proposta.Proposta}
                            AND NEGOCIACAO = {proposta.Negociacao}
                            AND CONTA = {contaOriginal.Value}
                            AND SEQUENCIA = {contaRetorno.Sequencia}
                            AND TIPO_LCTO = '{EscapaTexto(contaRetorno.TipoLancamento)}'";
                    if (insereNovo)
                    {
                        // As in the insert branch, this throws before any write; the UPDATE runs
                        // only when the caller repeats with insereNovo false.
                        GeraExcecaoDeConfirmacao($"Você está tentando inserir uma {tipoConta} da conta {contaRetorno.DescricaoConta} num retorno ({contaRetorno.Sequencia}) da proposta {proposta.Proposta}/{proposta.Negociacao} que já possui essa {tipoConta}. Deseja editar a conta ao invés de inserir?");
                    }
                }
            }
            catch (BeltaroException)
            {
                // Confirmation requests and rule violations pass through unchanged so the general
                // handler below does not turn them into an insert.
                throw;
            }
            catch (Exception)
            {
                // Any other error while deciding, for instance a null list from ObterLista
                // reaching Find, falls back to an INSERT of the line.
                sqlInsereUpdateContaRetorno =
                $@"INSERT INTO VEI_RETORNO_CONTA (EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, SEQUENCIA, CONTA, TIPO_LCTO, VALOR) 
                    VALUES ({proposta.Empresa}, {proposta.Revenda}, {proposta.Proposta}, {proposta.Negociacao},
                        {contaRetorno.Sequencia}, {contaRetorno.Conta}, '{EscapaTexto(contaRetorno.TipoLancamento)}', 
                        {contaRetorno.Valor.ToString("F2", CultureInfo.InvariantCulture)})";
            }

            sqlInsereUpdateContaRetorno = sqlInsereUpdateContaRetorno.Replace("\r\n", "");
            // The line is written before the totals are recomputed so the sums include the new
            // value; the write and the recompute are two separate ManipulasiData calls.
            Conexao.GetInstance().ManipulasiData(sqlInsereUpdateContaRetorno);
            // The commission percentage comes from the return as read before this change.
            AtualizaRetornoEComissao(filtroProposta, contaRetorno.Sequencia, retornoOriginal.ComissaoPercentual);
            // The message follows the caller's flag, which by this point matches the branch
            // actually taken.
            string versao = insereNovo ? "inserida" : "editada";
            return $"Conta {contaRetorno.DescricaoConta} de {tipoConta} {versao} com sucesso";
        }

        /// <summary>
        /// Esse método será chamado por outros métodos que querem passar uma mensagem de confirmação.
        /// </summary>
        /// <param name="mensagem">Mensagem.</param>
        private void GeraExcecaoDeConfirmacao(string mensagem)
        {
            // Wraps the message in a yes/no dialog and always throws, so nothing after a call to
            // this method in the same branch ever runs; on a yes the request can be sent again
            // with the opposite choice.
            BeltaroDialogConfirmationModel confirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);
            throw new BeltaroException("Operação necessita de confirmação", "", null, CodigoStatusRetry, "", confirmacao);
        }

        /// <summary>
        /// Deletes one account line of a return after the same checks used to delete a whole
        /// return, then recomputes the return's totals only when a row was actually removed. The
        /// char entry type becomes a one-letter string for the SQL literal. A line that does not
        /// exist is not an error: the result carries the sequence and a not-deleted message.
        /// </summary>
        public StatusGravaRetornoModel DeleteContaRetornoPropostaFI(int empresa, int revenda, int proposta, int negociacao, int sequencia, int conta, char tipoLancamento, int usuario)
        {
            // Runs the proposal, existence and function-74 checks and also yields the return's
            // commission percentage, which may be null, for the recompute below.
            double? comissaoPercentual = VerificaCondicoesParaExcluir(empresa, revenda, proposta, negociacao, sequencia, usuario, "uma conta de um retorno");
            string sqlDeleteRetFix = $@"DELETE FROM VEI_RETORNO_CONTA WHERE
                EMPRESA = {empresa}
                AND REVENDA = {revenda}
                AND PROPOSTA = {proposta}
                AND NEGOCIACAO = {negociacao}
                AND SEQUENCIA = {sequencia}
                AND CONTA = {conta}
                AND TIPO_LCTO = '{EscapaTexto(tipoLancamento.ToString())}' ";
            int qtdLinhasAfetadas = Conexao.GetInstance().ManipulasiData(sqlDeleteRetFix);
            if (qtdLinhasAfetadas > 0)
            {
                AtualizaRetornoEComissao(
                    new FiltroPropostaFIModel()
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Proposta = proposta,
                        Negociacao = negociacao
                    }, sequencia, comissaoPercentual);
            }

            return new StatusGravaRetornoModel
            {
                Sequencia = sequencia,
                Mensagem = qtdLinhasAfetadas > 0 ? $@"Total de contas excluídas com sucesso: {qtdLinhasAfetadas}" : $@"Conta {conta}/{tipoLancamento} não foi excluída do retorno {sequencia} da proposta {proposta}/{negociacao}"
            };
        }

        /// <summary>
        /// Throws a warning when the return still has any account line of either entry type, so a
        /// return can only be removed after all its lines are gone.
        /// </summary>
        public void VerificaContasVinculadasAoRetorno(int empresa, int revenda, int proposta, int negociacao, int sequencia)
        {
            // Verifica se a sequencia realmente tem contas
            string sqlVerificaSeRetornoContem = $@"SELECT COUNT(*) FROM VEI_RETORNO_CONTA WHERE
                EMPRESA = {empresa}
                AND REVENDA = {revenda}
                AND PROPOSTA = {proposta}
                AND NEGOCIACAO = {negociacao}
                AND SEQUENCIA = {sequencia}";
            // GetScalar reads the COUNT(*) as an int; zero lets the caller continue to the delete.
            if (Conexao.GetInstance().GetScalar<int>(sqlVerificaSeRetornoContem) > 0)
            {
                throw new BeltaroException($"A sequencia {sequencia} da proposta {proposta}/{negociacao} em {empresa}.{revenda} não pode ser excluída pois possui contas vinculadas", "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Gives every VEI_RETORNO column with the aliases used when reading a VeiRetornoModel,
        /// with no WHERE clause; callers append their own.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            PROPOSTA as Proposta,	
                            NEGOCIACAO as Negociacao,
                            SEQUENCIA as Sequencia,
                            TIPO_RETORNO as TipoRetorno,
                            CLIENTE as Cliente,
                            VAL_REFERENCIA as ValReferencia, 	 		
                            VAL_ADIANTAMENTO as ValAdiantamento, 	
                            VAL_RETORNO as ValRetorno, 	 		
                            VAL_COMISSAO as ValComissao, 	 		
                            DTA_VENCIMENTO as DtaVencimento, 	 		
                            DTA_RECEBIMENTO as DtaRecebimento, 	
                            VAL_RECEBIDO as ValRecebido, 	 		
                            NUMERO_NOTA_FISCAL as NumeroNotaFiscal, 	
                            SERIE_NOTA_FISCAL as SerieNotaFiscal,
                            TIPO_TRANSACAO as TipoTransacao,
                            CONTADOR as Contador, 	 
                            PER_IRRF as PerIrrf,	 
                            VAL_IRRF as ValIrrf, 	  
                            PER_RETORNO as PerRetorno, 	 
                            PER_COMISSAO as PerComissao, 	 
                            CONTROLE as Controle, 	 		
                            VAL_TAC as ValTac, 	 		
                            VAL_TAC_REC as ValTacRec, 	 
                            DTA_TAC_REC as DtaTacRec, 	 
                            NUMERO_NOTA_FISCAL_TAC as NumeroNotaFiscalTac, 		
                            SERIE_NOTA_FISCAL_TAC as SerieNotaFiscalTac,	 		
                            TIPO_TRANSACAO_TAC as TipoTransacaoTac,	
                            CONTADOR_TAC as ContadorTac,	
                            OBSERVACAO as Observacao, 	 	 	
                            SITUACAO as Situacao, 	 			
                            MOTIVO as Motivo, 	
                            DTA_LANCAMENTO as DtaLancamento, 	 	 	
                            VENDEDOR_AGREGADO as VendedorAgregado, 	
                            FIB_INTEGRADO as Fibintegrado
                     from VEI_RETORNO";
        }

        /// <summary>
        /// Deletes one return after checking the proposal, the return's existence, function 74 for
        /// invoiced returns and that no account lines remain, in that order. The full row is read
        /// before the DELETE so it can still be logged afterwards.
        /// </summary>
        public StatusGravaRetornoModel DeleteRetornoPropostaFI(int empresa, int revenda, int proposta, int negociacao, int sequencia, int usuario)
        {
            VerificaCondicoesParaExcluir(empresa, revenda, proposta, negociacao, sequencia, usuario, "um retorno");
            // Verificação se a sequencia realmente tem contas
            VerificaContasVinculadasAoRetorno(empresa, revenda, proposta, negociacao, sequencia);

            // Retorno realmente pertence a proposta, realiza o delete
            string sql= GetSelectString() +  $" WHERE EMPRESA = {empresa} and REVENDA = {revenda} and PROPOSTA = {proposta} and NEGOCIACAO = {negociacao} and SEQUENCIA = {sequencia}";
            VeiRetornoModel velhoRetorno = Conexao.GetInstance().Obter<VeiRetornoModel>(sql, false);

            sql = $@"DELETE FROM VEI_RETORNO 
                     WHERE EMPRESA = {empresa}
                           AND REVENDA = {revenda}
                           AND PROPOSTA = {proposta}
                           AND NEGOCIACAO = {negociacao}
                           AND SEQUENCIA = {sequencia}";
            int qtdLinhasAfetadas = Conexao.GetInstance().ManipulasiData(sql);

            // Logs operation "E" on VEI_RETORNO with a key of the five values joined by dashes,
            // for example 1-2-500-1-3, carrying the row read before deletion; it is written
            // whatever the affected row count.
            _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "VEI_RETORNO",
                                             $"{empresa}-{revenda}-{proposta}-{negociacao}-{sequencia}",
                                             velhoRetorno,
                                             velhoRetorno);

            return new StatusGravaRetornoModel
            {
                Sequencia = sequencia,
                Mensagem = qtdLinhasAfetadas > 0
                ? $@"Total de retornos excluídos com sucesso: {qtdLinhasAfetadas}"
                : $@"Retorno {sequencia} não foi excluído da proposta {proposta}/{negociacao}"
            };
        }

        /// <summary>
        /// Shared gate for both delete paths: reloads the proposal, applies the proposal rules,
        /// requires the return to exist and requires function 74 when it has an invoice number.
        /// tipoExclusao only fills the function-74 message. Returns the return's commission
        /// percentage, which can be null.
        /// </summary>
        private double? VerificaCondicoesParaExcluir(int empresa, int revenda, int proposta, int negociacao, int sequencia, int usuario, string tipoExclusao)
        {
            FiltroPropostaFIModel filtro = new FiltroPropostaFIModel() { Empresa = empresa, Revenda = revenda, Proposta = proposta, Negociacao = negociacao };
            PropostaFIModel proposalExclusao = ParametrosPropostaFI(filtro);
            VerificaCondicoesParaEditarRetorno(proposalExclusao, usuario);
            // Same existence rule as in SalvaContaRetorno: the complete query needs the return's
            // type row, so a return without one counts as missing.
            var retorno = (DetalhesRetornoFIModel)Conexao.GetInstance().Obter<DetalhesRetornoFIModel>(MontaSqlRetornosPropostaFICompleto(proposalExclusao, sequencia), true);
            if (retorno == null)
            {
                throw new BeltaroException($"Sequencia {sequencia} não existe na proposta {proposta}/{negociacao} em {empresa}.{revenda}", "", null, CodigoStatusWarning);
            }

            if (retorno.NumeroNotaFiscal.HasValue)
            {
                // Verifica se o usuário pode excluir um retorno em que a nota já saiu
                RespostaFuncao resposta = UsuariosModulo.VerificaFuncao(usuario, 74);
                if (resposta.UsuarioPossuiFuncao != "S")
                {
                    throw new BeltaroException($"Você não tem a função 74-{resposta.DescricaoFuncao.Replace(" F I ", " F&I ")} para excluir {tipoExclusao} com nota fiscal já emitida.", "", null, CodigoStatusWarning);
                }
            }
            return retorno.ComissaoPercentual;
        }

        /// <summary>
        /// Applies the proposal-level rules in a fixed order: entries must be accepted, a vehicle
        /// at location "V" (sold, per the message) needs function 193, and situation "8" (rejected,
        /// per the message) is refused. The first failing rule throws; success always returns true.
        /// </summary>
        private bool VerificaCondicoesParaEditarRetorno(PropostaFIModel proposta, int usuario)
        {
            if (proposta.AceitaLancamento != "S")
            {
                throw new BeltaroException($"Proposta {proposta.Proposta} não aceita lançamentos", "", null, CodigoStatusWarning);
            }

            if (proposta.Localizacao == "V")
            {
                // Verifica se o usuário pode inserir/alterar retorno e conta quando veículo já está vendido
                RespostaFuncao resposta = UsuariosModulo.VerificaFuncao(usuario, 193);
                if (resposta.UsuarioPossuiFuncao != "S")
                {
                    throw new BeltaroException("Você não tem a função 193-" + resposta.DescricaoFuncao.Replace(" F I ", " F&I ") + " para registrar um retorno com o veículo já vendido.", "", null, CodigoStatusWarning);
                }
            }

            if (proposta.Situacao == "8")
            {
                throw new BeltaroException($"Proposta {proposta.Proposta} rejeitada - não é possível gravar o retorno", "", null, CodigoStatusWarning);
            }

            return true;
        }

        /// <summary>
        /// Inserts or updates a return after the proposal rules. An existing sequence leads to an
        /// UPDATE, needing function 74 when invoiced and asking for confirmation if the caller
        /// meant to insert. A missing or unknown sequence leads to an INSERT, asking for
        /// confirmation if the caller meant to edit, and a new return is numbered highest sequence
        /// plus one. On success a change-log entry is written; the status carries the sequence and
        /// a message.
        /// </summary>
        public StatusGravaRetornoModel SalvaRetorno(PropostaFIModel proposta, DetalhesRetornoFIModel retorno, int usuario, bool insereNovo)
        {
            var status = new StatusGravaRetornoModel();
            // Sequence -1 and the failure text are what the caller receives when the statement
            // affects no rows.
            status.Sequencia = -1;
            status.Mensagem = "Falha desconhecida ao gravar retorno";
            // The keys come from retorno, not from the proposta argument, which is replaced by
            // this fresh load.
            proposta = ParametrosPropostaFI(new FiltroPropostaFIModel()
            {
                Empresa = retorno.Empresa,
                Revenda = retorno.Revenda,
                Proposta = retorno.Proposta,
                Negociacao = retorno.Negociacao
            });
            VerificaCondicoesParaEditarRetorno(proposta, usuario);
            DetalhesRetornoFIModel retornoOriginal = null;

            // Only the existence check needs a sequence; a null one goes straight to the insert
            // branch.
            if (retorno.Sequencia != null)
            {
                retornoOriginal = (DetalhesRetornoFIModel)Conexao.GetInstance().Obter<DetalhesRetornoFIModel>(MontaSqlRetornosPropostaFICompleto(proposta, retorno.Sequencia.Value), true);
            }

            string sql;
            string operacao;
            if (retornoOriginal != null)
            {
                // Verifica se o usuário pode editar um retorno no qual a nota já saiu
                if (retornoOriginal.NumeroNotaFiscal != null)
                {
                    RespostaFuncao resposta = UsuariosModulo.VerificaFuncao(usuario, 74);
                    if (resposta.UsuarioPossuiFuncao != "S")
                    {
                        throw new BeltaroException("Você não tem a função 74-" + resposta.DescricaoFuncao.Replace(" F I ", " F&I ") + " para atualizar um retorno com nota fiscal já emitida.", "", null, CodigoStatusWarning);
                    }
                }

                // Caso o retorno já exista, pede confirmação para editar
                if (insereNovo == true)
                {
                    // Throws before any SQL is built, so nothing is written until the user
                    // confirms and the call is repeated with insereNovo false.
                    GeraExcecaoDeConfirmacao($"Você está tentando inserir um retorno numa sequência ({retorno.Sequencia.Value}) que já existe para a proposta {proposta.Proposta}/{proposta.Negociacao}. Deseja editar a sequência ao invés de inserir?");
                }

                status.Sequencia = retorno.Sequencia.Value;
                sql = MontaSqlUpdateRetorno(retorno);
                operacao = "Update";
            }
            else
            {
                if (insereNovo == false)
                {
                    // A null sequence shows as -1 in the message, for example "(-1)".
                    GeraExcecaoDeConfirmacao($"Você está tentando editar um retorno numa sequência ({retorno.Sequencia ?? -1}) que não existe para a proposta {proposta.Proposta}/{proposta.Negociacao}. Deseja inserir a sequência ao invés de editar?");
                }
                // Same numbering as SqlSalvaRetorno: existing sequences 1 and 2 give 3, and an
                // empty negotiation gives 1; the number is written back into retorno.
                if (!retorno.Sequencia.HasValue)
                {
                    IdAssociadoModel ret = Conexao.GetInstance().Obter<IdAssociadoModel>(
                        @$"SELECT coalesce(max(sequencia),0) Valor 
                                FROM VEI_RETORNO WHERE
                                    EMPRESA = {retorno.Empresa} AND REVENDA = {retorno.Revenda} 
                                    AND PROPOSTA = {retorno.Proposta} AND NEGOCIACAO = {retorno.Negociacao}",
                        false
                    );
                    retorno.Sequencia = ret.Valor + 1;
                }

                status.Sequencia = retorno.Sequencia.Value;
                sql = MontaSqlInsertRetorno(retorno);
                operacao = "Insert";
            }

            var linhasAfetadas = Conexao.GetInstance().ManipulasiData(sql);
            if (linhasAfetadas > 0)
            {
                status.Mensagem = insereNovo == false ? $"{linhasAfetadas} retorno editado com sucesso na proposta {retorno.Proposta}/{retorno.Negociacao}" : $"{linhasAfetadas} retorno novo gravado com sucesso na proposta {retorno.Proposta}/{retorno.Negociacao}";
                // For "A" (update) the row read before the change is logged against the new
                // values; for "I" (insert) the new values appear on both sides. The key is the
                // five values joined by dashes.
                this._funcoesGerais.GravaLogAlteracao(retorno.Empresa, retorno.Revenda, operacao == "Update" ? "A" : "I", "VEI_RETORNO",
                                         $"{retorno.Empresa}-{retorno.Revenda}-{retorno.Proposta}-{retorno.Negociacao}-{retorno.Sequencia}",
                                         operacao == "Update" ? retornoOriginal : retorno,
                                         retorno);
            }

            return status;
        }

        /// <summary>
        /// Builds an UPDATE that sets only non-null fields, strings only when non-blank, so a null
        /// field keeps the stored value instead of clearing it. VAL_COMISSAO and PER_COMISSAO are
        /// the exceptions and become NULL when absent, and SITUACAO is always written. VAL_RETORNO
        /// is never set here; AtualizaRetornoEComissao maintains it. Before building, the
        /// commission value is brought in line with percentage times return over 100, changing the
        /// model in place.
        /// </summary>
        public string MontaSqlUpdateRetorno(DetalhesRetornoFIModel retorno)
        {
            // Worked case: Retorno 2000, percentage 5 and value 90; 90 differs from 100, so
            // ValorComissao becomes 100. A value that IsEqual accepts is kept as sent.
            if (retorno.Retorno != null && retorno.ValorComissao != null && retorno.ComissaoPercentual != null)
            {
                if (!retorno.ValorComissao.Value.IsEqual(retorno.ComissaoPercentual.Value * retorno.Retorno.Value/100.0))
                {
                    retorno.ValorComissao = retorno.ComissaoPercentual.Value * retorno.Retorno.Value / 100.0;
                }
            }
            else if (retorno.ComissaoPercentual != null && retorno.Retorno != null)
            {
                retorno.ValorComissao = retorno.ComissaoPercentual.Value * retorno.Retorno.Value / 100.0;
            }
            else if (retorno.ComissaoPercentual != null)
            {
                retorno.ValorComissao = null;
            }
            // Each optional fragment ends with a comma and SITUACAO is appended last without one,
            // which keeps the SET list valid for any subset of fields.
            string resultado = "UPDATE VEI_RETORNO SET ";
            if (retorno.Cliente != null)
            {
                resultado += $" CLIENTE = {retorno.Cliente}, ";
            }

            if (!string.IsNullOrEmpty(retorno.TipoRetorno))
            {
                resultado += " TIPO_RETORNO = '" + EscapaTexto(retorno.TipoRetorno) + "', ";
            }

            if (retorno.ValorReferencia != null)
            {
                resultado += " VAL_REFERENCIA = " + retorno.ValorReferencia.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }

            if (retorno.ValorAdiantamento != null)
            {
                resultado += " VAL_ADIANTAMENTO = " + retorno.ValorAdiantamento.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }

            if (retorno.ValorComissao != null)
            {
                resultado +=
                    " VAL_COMISSAO = " + retorno.ValorComissao.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            else
            {
                // Unlike the other optional fields, a missing commission value actively clears the
                // stored column.
                resultado += " VAL_COMISSAO = NULL, ";
            }

            if (retorno.DataVencimento != null)
            {
                // Dates go through CNPUtils.DataHoraPSql with the database kind from
                // Conexao.BancoDados, so the literal follows the connected database's format.
                resultado += " DTA_VENCIMENTO = " + CNPUtils.DataHoraPSql(retorno.DataVencimento, Conexao.BancoDados()) + ", ";
            }
            if (retorno.DataRecebimento != null)
            {
                resultado += " DTA_RECEBIMENTO = " + CNPUtils.DataHoraPSql(retorno.DataRecebimento, Conexao.BancoDados()) + ", ";
            }
            if (retorno.ValorRecebido != null)
            {
                resultado +=
                    " VAL_RECEBIDO = " + retorno.ValorRecebido.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.NumeroNotaFiscal != null)
            {
                resultado += $" NUMERO_NOTA_FISCAL = {retorno.NumeroNotaFiscal.Value}, ";
            }
            if (retorno.SerieNotaFiscal != null && retorno.SerieNotaFiscal.Trim().Length > 0)
            {
                resultado += " SERIE_NOTA_FISCAL = '" + EscapaTexto(retorno.SerieNotaFiscal) + "', ";
            }

            if (retorno.TipoTransacao != null && retorno.TipoTransacao.Trim().Length > 0)
            {
                resultado += " TIPO_TRANSACAO = '" + EscapaTexto(retorno.TipoTransacao) + "', ";
            }
            if (retorno.Contador != null)
            {
                resultado += $" CONTADOR = {retorno.Contador.Value}, ";
            }
            if (retorno.ImpostoRendaRFPercentual != null)
            {
                resultado += " PER_IRRF = " + retorno.ImpostoRendaRFPercentual.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.ImpostoRendaReceitaFederal != null)
            {
                resultado += " VAL_IRRF = " +
                    retorno.ImpostoRendaReceitaFederal.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.RetornoPercentual != null)
            {
                resultado += " PER_RETORNO = " +
                    retorno.RetornoPercentual.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.ComissaoPercentual != null)
            {
                resultado += " PER_COMISSAO = " +
                    retorno.ComissaoPercentual.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            else
            {
                // Same as VAL_COMISSAO: a null percentage clears the stored column rather than
                // leaving it.
                resultado += " PER_COMISSAO = NULL, ";
            }

            if (retorno.Controle != null && retorno.Controle.Trim().Length > 0)
            {
                resultado += " CONTROLE = '" + EscapaTexto(retorno.Controle) + "', ";
            }

            if (retorno.ValorTac != null)
            {
                resultado += " VAL_TAC = " + retorno.ValorTac.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.ValorTacRecebido != null)
            {
                resultado +=
                    " VAL_TAC_REC = " + retorno.ValorTacRecebido.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.DataRecebimentoTac != null)
            {
                resultado +=
                    " DTA_TAC_REC = " + CNPUtils.DataHoraPSql(retorno.DataRecebimentoTac, Conexao.BancoDados()) + ", ";
            }
            if (retorno.NumeroNotaFiscalTac != null)
            {
                resultado += $" NUMERO_NOTA_FISCAL_TAC = {retorno.NumeroNotaFiscalTac.Value}, ";
            }
            if (retorno.SerieNotaFiscalTac != null && retorno.SerieNotaFiscalTac.Trim().Length > 0)
            {
                resultado += " SERIE_NOTA_FISCAL_TAC = '" + EscapaTexto(retorno.SerieNotaFiscalTac) + "', ";
            }
            if (retorno.TipoTransacaoTac != null && retorno.TipoTransacaoTac.Trim().Length > 0)
            {
                resultado += " TIPO_TRANSACAO_TAC = '" + EscapaTexto(retorno.TipoTransacaoTac) + "', ";
            }
            if (retorno.ContadorTac != null)
            {
                resultado += $" CONTADOR_TAC = {retorno.ContadorTac.Value}, ";
            }
            if (retorno.Observacao != null && retorno.Observacao.Trim().Length > 0)
            {
                resultado += " OBSERVACAO = '" + EscapaTexto(retorno.Observacao) + "', ";
            }
            if (retorno.Motivo != null)
            {
                resultado += $" MOTIVO = {retorno.Motivo.Value}, ";
            }
            if (retorno.DataLancamento != null)
            {
                resultado +=
                    " DTA_LANCAMENTO = " + CNPUtils.DataHoraPSql(retorno.DataLancamento, Conexao.BancoDados()) + ", ";
            }
            if (retorno.VendedorAgregado != null)
            {
                resultado += $" VENDEDOR_AGREGADO = {retorno.VendedorAgregado.Value}, ";
            }
            if (retorno.FibIntegrado != null && retorno.FibIntegrado.Trim().Length > 0)
            {
                resultado += " FIB_INTEGRADO = '" + EscapaTexto(retorno.FibIntegrado) + "', ";
            }

            // Written on every update; a null Situacao becomes the empty literal '', since
            // EscapaTexto passes null through and concatenation drops it.
            resultado += " SITUACAO = '" + EscapaTexto(retorno.Situacao) + "' ";

            // Sequencia must have a value here; SqlSalvaRetorno and SalvaRetorno only reach this
            // builder when the row was found by that sequence.
            resultado += $@" WHERE
                EMPRESA = {retorno.Empresa}
                AND REVENDA = {retorno.Revenda}
                AND PROPOSTA = {retorno.Proposta}
                AND NEGOCIACAO = {retorno.Negociacao}
                AND SEQUENCIA = {retorno.Sequencia}";

            resultado = resultado.Replace("\r\n", "");
            return resultado;
        }

        /// <summary>
        /// Builds an INSERT by two passes over the same conditions, one for the column list and one
        /// for the values, so every test must stay identical and in the same order in both passes
        /// or values land in the wrong columns. VAL_RETORNO always starts at 0, since
        /// AtualizaRetornoEComissao fills it once account lines exist. Strings are included only
        /// when non-blank, other fields only when non-null, and SITUACAO always closes both lists.
        /// </summary>
        public string MontaSqlInsertRetorno(DetalhesRetornoFIModel retorno)
        {
            string resultado = "INSERT INTO VEI_RETORNO ( EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO, SEQUENCIA, VAL_RETORNO, ";
            if (retorno.TipoRetorno != null && retorno.TipoRetorno.Trim().Length > 0)
            {
                resultado += " TIPO_RETORNO, ";
            }

            if (retorno.Cliente != null)
            {
                resultado += " CLIENTE, ";
            }

            if (retorno.ValorReferencia != null)
            {
                resultado += " VAL_REFERENCIA, ";
            }
            if (retorno.ValorAdiantamento != null)
            {
                resultado += " VAL_ADIANTAMENTO, ";
            }

            if (retorno.DataVencimento != null)
            {
                resultado += " DTA_VENCIMENTO, ";
            }
            if (retorno.DataRecebimento != null)
            {
                resultado += " DTA_RECEBIMENTO, ";
            }
            if (retorno.ValorRecebido != null)
            {
                resultado += " VAL_RECEBIDO, ";
            }

            if (retorno.NumeroNotaFiscal != null)
            {
                resultado += " NUMERO_NOTA_FISCAL, ";
            }
            if (retorno.SerieNotaFiscal != null && retorno.SerieNotaFiscal.Trim().Length > 0)
            {
                resultado += " SERIE_NOTA_FISCAL, ";
            }

            if (retorno.TipoTransacao != null && retorno.TipoTransacao.Trim().Length > 0)
            {
                resultado += " TIPO_TRANSACAO, ";
            }
            if (retorno.Contador != null)
            {
                resultado += " CONTADOR, ";
            }
            if (retorno.ImpostoRendaRFPercentual != null)
            {
                resultado += " PER_IRRF, ";
            }
            if (retorno.ImpostoRendaReceitaFederal != null)
            {
                resultado += " VAL_IRRF, ";
            }
            // Only one commission column goes in: PER_COMISSAO when a percentage exists, otherwise
            // VAL_COMISSAO when a value exists. Example: percentage 5 with value 100 inserts
            // PER_COMISSAO 5.00 and no VAL_COMISSAO.
            if (retorno.ComissaoPercentual != null)
            {
                resultado += " PER_COMISSAO, ";
            }
            else if (retorno.ValorComissao != null)
            {
                resultado += " VAL_COMISSAO, ";
            }

            if (retorno.Controle != null && retorno.Controle.Trim().Length > 0)
            {
                resultado += " CONTROLE, ";
            }

            if (retorno.ValorTac != null)
            {
                resultado += " VAL_TAC, ";
            }
            if (retorno.ValorTacRecebido != null)
            {
                resultado += " VAL_TAC_REC, ";
            }
            if (retorno.DataRecebimentoTac != null)
            {
                resultado += " DTA_TAC_REC, ";
            }
            if (retorno.NumeroNotaFiscalTac != null)
            {
                resultado += " NUMERO_NOTA_FISCAL_TAC, ";
            }
            if (retorno.SerieNotaFiscalTac != null && retorno.SerieNotaFiscalTac.Trim().Length > 0)
            {
                resultado += " SERIE_NOTA_FISCAL_TAC, ";
            }
            if (retorno.TipoTransacaoTac != null && retorno.TipoTransacaoTac.Trim().Length > 0)
            {
                resultado += " TIPO_TRANSACAO_TAC, ";
            }
            if (retorno.ContadorTac != null)
            {
                resultado += " CONTADOR_TAC, ";
            }
            if (retorno.Observacao != null && retorno.Observacao.Trim().Length > 0)
            {
                resultado += " OBSERVACAO, ";
            }
            if (retorno.Motivo != null)
            {
                resultado += " MOTIVO, ";
            }
            if (retorno.DataLancamento != null)
            {
                resultado += " DTA_LANCAMENTO, ";
            }
            if (retorno.VendedorAgregado != null)
            {
                resultado += " VENDEDOR_AGREGADO, ";
            }
            if (retorno.FibIntegrado != null && retorno.FibIntegrado.Trim().Length > 0)
            {
                resultado += " FIB_INTEGRADO, ";
            }

            // These fixed values pair with the fixed columns: the five keys, then 0 for
            // VAL_RETORNO.
            resultado += $@" SITUACAO ) VALUES ( 
                    {retorno.Empresa}, {retorno.Revenda}, {retorno.Proposta}, {retorno.Negociacao}, {retorno.Sequencia}, 0, ";

            if (retorno.TipoRetorno != null && retorno.TipoRetorno.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.TipoRetorno) + "', ";
            }

            if (retorno.Cliente != null)
            {
                resultado += $" {retorno.Cliente.Value}, ";
            }

            if (retorno.ValorReferencia != null)
            {
                resultado += " " + retorno.ValorReferencia.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.ValorAdiantamento != null)
            {
                resultado += " " + retorno.ValorAdiantamento.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }

            if (retorno.DataVencimento != null)
            {
                resultado += " " + CNPUtils.DataHoraPSql(retorno.DataVencimento, Conexao.BancoDados()) + ", ";
            }
            if (retorno.DataRecebimento != null)
            {
                resultado += " " + CNPUtils.DataHoraPSql(retorno.DataRecebimento, Conexao.BancoDados()) + ", ";
            }
            if (retorno.ValorRecebido != null)
            {
                resultado += " " + retorno.ValorRecebido.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }

            if (retorno.NumeroNotaFiscal != null)
            {
                resultado += $" {retorno.NumeroNotaFiscal.Value}, ";
            }
            if (retorno.SerieNotaFiscal != null && retorno.SerieNotaFiscal.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.SerieNotaFiscal) + "', ";
            }

            if (retorno.TipoTransacao != null && retorno.TipoTransacao.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.TipoTransacao) + "', ";
            }
            if (retorno.Contador != null)
            {
                resultado += $" {retorno.Contador.Value}, ";
            }
            if (retorno.ImpostoRendaRFPercentual != null)
            {
                resultado += " " + retorno.ImpostoRendaRFPercentual.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.ImpostoRendaReceitaFederal != null)
            {
                resultado += " " +
                    retorno.ImpostoRendaReceitaFederal.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            // Same either-or choice as in the column list, so this value lines up with whichever
            // commission column was written there.
            if (retorno.ComissaoPercentual != null)
            {
                resultado += " " +
                    retorno.ComissaoPercentual.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            else if (retorno.ValorComissao != null)
            {
                resultado += " " +
                    retorno.ValorComissao.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }

            if (retorno.Controle != null && retorno.Controle.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.Controle) + "', ";
            }

            if (retorno.ValorTac != null)
            {
                resultado += " " + retorno.ValorTac.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.ValorTacRecebido != null)
            {
                resultado += " " +
                    retorno.ValorTacRecebido.Value.ToString("F2", CultureInfo.InvariantCulture) + ", ";
            }
            if (retorno.DataRecebimentoTac != null)
            {
                resultado +=
                    " " + CNPUtils.DataHoraPSql(retorno.DataRecebimentoTac, Conexao.BancoDados()) + ", ";
            }
            if (retorno.NumeroNotaFiscalTac != null)
            {
                resultado += $" {retorno.NumeroNotaFiscalTac.Value}, ";
            }
            if (retorno.SerieNotaFiscalTac != null && retorno.SerieNotaFiscalTac.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.SerieNotaFiscalTac) + "', ";
            }
            if (retorno.TipoTransacaoTac != null && retorno.TipoTransacaoTac.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.TipoTransacaoTac) + "', ";
            }
            if (retorno.ContadorTac != null)
            {
                resultado += $" {retorno.ContadorTac.Value}, ";
            }
            if (retorno.Observacao != null && retorno.Observacao.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.Observacao) + "', ";
            }
            if (retorno.Motivo != null)
            {
                resultado += $" {retorno.Motivo.Value}, ";
            }
            if (retorno.DataLancamento != null)
            {
                resultado +=
                    " " + CNPUtils.DataHoraPSql(retorno.DataLancamento, Conexao.BancoDados()) + ", ";
            }
            if (retorno.VendedorAgregado != null)
            {
                resultado += $" {retorno.VendedorAgregado.Value}, ";
            }
            if (retorno.FibIntegrado != null && retorno.FibIntegrado.Trim().Length > 0)
            {
                resultado += " '" + EscapaTexto(retorno.FibIntegrado) + "', ";
            }

            // Closes the value list to match SITUACAO in the column list; a null Situacao inserts
            // ''.
            resultado += " '" + EscapaTexto(retorno.Situacao) + "' )";
            resultado = resultado.Replace("\r\n", "");
            return resultado;
        }

        /// <summary>
        /// Sums VALOR of one return's lines for one entry type; without GROUP BY the query returns
        /// one row even when no lines exist, with SUM giving NULL in that case.
        /// </summary>
        public string MontaSqlValorRetornosFI(FiltroPropostaFIModel filtro, int sequencia, string tipoLancamento)
        {
            return $@"SELECT SUM(VALOR) Valor FROM VEI_RETORNO_CONTA WHERE 
                    EMPRESA = {filtro.Empresa} 
                    AND REVENDA = {filtro.Revenda}
                    AND PROPOSTA = {filtro.Proposta}
                    AND NEGOCIACAO = {filtro.Negociacao}
                    AND SEQUENCIA = {sequencia}
                    AND TIPO_LCTO = '{EscapaTexto(tipoLancamento)}' ".Replace("\r\n", "");
        }

        /// <summary>
        /// Lists the returns visible to this user and fills in each one's credit and debit totals
        /// and a readable situation. Every return costs two more queries, so a negotiation with n
        /// returns runs 1 + 2n queries. Each listed row must carry a Sequencia, since its Value is
        /// read directly.
        /// </summary>
        public List<ResumoRetornosFIModel> RetornosPropostaFI(FiltroPropostaFIModel filtro, int usuario)
        {
            var retornos =
                Conexao.GetInstance().ObterLista<ResumoRetornosFIModel>(MontaSqlRetornosPropostaFI(filtro, usuario), true);
            foreach (var retorno in retornos)
            {
                ValorAssociadoModel receita =
                    Conexao.GetInstance().Obter<ValorAssociadoModel>(MontaSqlValorRetornosFI(filtro, retorno.Sequencia.Value, "C"), false);
                retorno.Receitas = receita.Valor;
                ValorAssociadoModel despesa =
                    Conexao.GetInstance().Obter<ValorAssociadoModel>(MontaSqlValorRetornosFI(filtro, retorno.Sequencia.Value, "D"), false);
                retorno.Despesas = despesa.Valor;
                retorno.DescricaoSituacao = DescreveSituacao(retorno.Situacao);
            }
            return retornos;
        }

        /// <summary>
        /// Full detail of one return, with client and aggregated-seller names through outer joins,
        /// so a missing client or seller leaves the name null but the row still comes back. The
        /// comma join with VEI_TIPO_RETORNO requires the return's type to exist in that company;
        /// otherwise no row is returned, which the callers treat as a missing return. Only the four
        /// key fields of the model are read.
        /// </summary>
        public string MontaSqlRetornosPropostaFICompleto(PropostaFIModel resumo, int sequencia)
        {
            return $@"SELECT
                     VR.EMPRESA                    Empresa,
                     VR.REVENDA                    Revenda,
                     VR.PROPOSTA                   Proposta,
                     VR.NEGOCIACAO                 Negociacao,
                     VR.SEQUENCIA                  Sequencia,
                     VR.TIPO_RETORNO               TipoRetorno,
                     VTR.DES_TIPO_RETORNO          DescricaoTipoRetorno,
                     VR.VAL_RETORNO                Retorno,
                     VR.SITUACAO                   Situacao,
                     VR.NUMERO_NOTA_FISCAL         NumeroNotaFiscal,
                     VR.SERIE_NOTA_FISCAL          SerieNotaFiscal,
                     VR.CLIENTE                    Cliente,
                     FC.NOME                       NomeCliente,
                     VR.VAL_REFERENCIA             ValorReferencia,
                     VR.VAL_ADIANTAMENTO           ValorAdiantamento,
                     VR.VAL_COMISSAO               ValorComissao,
                     VR.VAL_RECEBIDO               ValorRecebido,
                     VR.DTA_VENCIMENTO             DataVencimento,
                     VR.DTA_RECEBIMENTO            DataRecebimento,
                     VR.TIPO_TRANSACAO             TipoTransacao,
                     VR.CONTADOR                   Contador,
                     VR.PER_IRRF                   ImpostoRendaRFPercentual,
                     VR.VAL_IRRF                   ImpostoRendaReceitaFederal,
                     VR.PER_RETORNO                RetornoPercentual,
                     VR.PER_COMISSAO               ComissaoPercentual,
                     VR.CONTROLE                   Controle,
                     VR.VAL_TAC                    ValorTac,
                     VR.VAL_TAC_REC                ValorTacRecebido,
                     VR.DTA_TAC_REC                DataRecebimentoTac,
                     VR.NUMERO_NOTA_FISCAL_TAC     NumeroNotaFiscalTac,
                     VR.SERIE_NOTA_FISCAL_TAC      SerieNotaFiscalTac,
                     VR.TIPO_TRANSACAO_TAC         TipoTransacaoTac,
                     VR.CONTADOR_TAC               ContadorTac,
                     VR.OBSERVACAO                 Observacao,
                     VR.MOTIVO                     Motivo,
                     VR.DTA_LANCAMENTO             DataLancamento,
                     VR.VENDEDOR_AGREGADO          VendedorAgregado,
                     FV.NOME                       NomeVendedor,
                     FIB_INTEGRADO                 FibIntegrado
                FROM VEI_TIPO_RETORNO VTR, VEI_RETORNO VR 
                     LEFT OUTER JOIN FAT_CLIENTE FC ON FC.CLIENTE = VR.CLIENTE
                     LEFT OUTER JOIN FAT_VENDEDOR FV ON FV.VENDEDOR = VR.VENDEDOR_AGREGADO AND FV.EMPRESA = VR.EMPRESA AND FV.REVENDA = VR.REVENDA
                WHERE
                    VR.EMPRESA = {resumo.Empresa} AND VTR.EMPRESA = {resumo.Empresa}
                    AND VR.REVENDA = {resumo.Revenda}
                    AND VR.PROPOSTA = {resumo.Proposta} 
                    AND VR.NEGOCIACAO = {resumo.Negociacao}
                    AND VR.SEQUENCIA = {sequencia}
                    AND VTR.TIPO_RETORNO = VR.TIPO_RETORNO
                ORDER BY SEQUENCIA".Replace("\r\n", "");
        }
        /// <summary>
        /// Detail query without the type join and without the key columns; within this class only
        /// SqlSalvaRetorno calls it, to test whether a sequence exists, so a return is found here
        /// even when its type row is missing.
        /// </summary>
        public string MontaSqlRetornosPropostaFI(ResumoRetornosFIModel resumo)
        {
            return $@"SELECT
                     VR.CLIENTE                    Cliente,
                     FC.NOME                       NomeCliente,
                     VR.VAL_REFERENCIA             ValorReferencia,
                     VR.VAL_ADIANTAMENTO           ValorAdiantamento,
                     VR.VAL_COMISSAO               ValorComissao,
                     VR.VAL_RECEBIDO               ValorRecebido,
                     VR.DTA_VENCIMENTO             DataVencimento,
                     VR.DTA_RECEBIMENTO            DataRecebimento,
                     VR.TIPO_TRANSACAO             TipoTransacao,
                     VR.CONTADOR                   Contador,
                     VR.PER_IRRF                   ImpostoRendaRFPercentual,
                     VR.VAL_IRRF                   ImpostoRendaReceitaFederal,
                     VR.PER_RETORNO                RetornoPercentual,
                     VR.PER_COMISSAO               ComissaoPercentual,
                     VR.CONTROLE                   Controle,
                     VR.VAL_TAC                    ValorTac,
                     VR.VAL_TAC_REC                ValorTacRecebido,
                     VR.DTA_TAC_REC                DataRecebimentoTac,
                     VR.NUMERO_NOTA_FISCAL_TAC     NumeroNotaFiscalTac,
                     VR.SERIE_NOTA_FISCAL_TAC      SerieNotaFiscalTac,
                     VR.TIPO_TRANSACAO_TAC         TipoTransacaoTac,
                     VR.CONTADOR_TAC               ContadorTac,
                     VR.OBSERVACAO                 Observacao,
                     VR.MOTIVO                     Motivo,
                     VR.DTA_LANCAMENTO             DataLancamento,
                     VR.VENDEDOR_AGREGADO          VendedorAgregado,
                     FV.NOME                       NomeVendedor,
                     FIB_INTEGRADO                 FibIntegrado
                FROM VEI_RETORNO VR
                     LEFT OUTER JOIN FAT_CLIENTE FC ON FC.CLIENTE = VR.CLIENTE
                     LEFT OUTER JOIN FAT_VENDEDOR FV ON FV.VENDEDOR = VR.VENDEDOR_AGREGADO AND FV.EMPRESA = VR.EMPRESA AND FV.REVENDA = VR.REVENDA
                WHERE
                    VR.EMPRESA = {resumo.Empresa}
                    AND VR.REVENDA = {resumo.Revenda}
                    AND VR.PROPOSTA = {resumo.Proposta} 
                    AND VR.NEGOCIACAO = {resumo.Negociacao}
                    AND VR.SEQUENCIA = {resumo.Sequencia} ".Replace("\r\n", "");
        }

        /// <summary>
        /// Maps the one-letter situation codes P, A, M, F and C to display labels; any other value,
        /// null included, gets a fixed placeholder label instead of throwing.
        /// </summary>
        private string DescreveSituacao(string situacao)
        {
            if (situacao == "P")
            {
                return "Doc. Pendente";
            }
            else if (situacao == "A")
            {
                return "Andamento";
            }
            else if (situacao == "M")
            {
                return "Baixado";
            }
            else if (situacao == "F")
            {
                return "Nota Fiscal Emitida";
            }
            else if (situacao == "C")
            {
                return "Cancelado";
            }
            else
            {
                return "Nunca deve receber esse valor";
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example D'Água
        /// becomes D''Água; null stays null, and concatenating that null into SQL text adds
        /// nothing.
        /// </summary>
        private static string EscapaTexto(string valor)
        {
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Loads the full detail of one return and adds its credit and debit totals and its
        /// situation label. The return must exist and resumo.Sequencia must have a value, because
        /// both results are used directly without a null check.
        /// </summary>
        public DetalhesRetornoFIModel RetornosPropostaFI(ResumoRetornosFIModel resumo)
        {
            // Only the four key fields are set; the SQL builders called below read nothing else
            // from this model.
            var proposaParaFiltro = new PropostaFIModel();
            proposaParaFiltro.Empresa = resumo.Empresa;
            proposaParaFiltro.Revenda = resumo.Revenda;
            proposaParaFiltro.Proposta = resumo.Proposta;
            proposaParaFiltro.Negociacao = resumo.Negociacao;

            DetalhesRetornoFIModel retorno =
                Conexao.GetInstance().Obter<DetalhesRetornoFIModel>(MontaSqlRetornosPropostaFICompleto(proposaParaFiltro, resumo.Sequencia.Value), true);
            ValorAssociadoModel receita =
                Conexao.GetInstance().Obter<ValorAssociadoModel>(MontaSqlValorRetornosFI(proposaParaFiltro, resumo.Sequencia.Value, "C"), false);
            retorno.Receitas = receita.Valor;
            ValorAssociadoModel despesa =
                Conexao.GetInstance().Obter<ValorAssociadoModel>(MontaSqlValorRetornosFI(proposaParaFiltro, resumo.Sequencia.Value, "D"), false);
            retorno.Despesas = despesa.Valor;
            retorno.DescricaoSituacao = DescreveSituacao(retorno.Situacao);
            return retorno;
        }
        #endregion

        /// <summary>
        /// Splits the filial code into empresa and revenda, reads DTA_CALCULO_ESTOQUE from
        /// VEI_PARAMETRO, then queries that empresa and revenda's proposals. Model, color, fuel and
        /// years come from the stock vehicle when the sale type is 'N' and from
        /// VEI_PROPOSTA_VEICULO otherwise, alongside seller and client names and the count of the
        /// client's proposals in situation 7 or 9. The method then returns an empty string.
        /// </summary>
        public string CarregarPropostasApollo(CarregaPropostas CarregaProp)
        {

            string Sql2 = "", Sql = "";

            // The two out values feed both queries' WHERE clauses.
            new GeralUtils().DesmontaEmpRev(CarregaProp.filial.CodigoFilial, out int empresa, out int revenda);

            Sql2 = " select DTA_CALCULO_ESTOQUE"
                + " from VEI_PARAMETRO "
                + " where EMPRESA = " + empresa.ToString()
                + "   and REVENDA = " + revenda.ToString();


            DataSet ds = Conexao.GetInstance().GetData(Sql2, null, false);

            if (ds != null && ds.Tables.Count > 0)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    dr["DTA_CALCULO_ESTOQUE"].ToString();
                }
            }



            // NEGOCIACAO_ATUAL is the highest negotiation that has payments, and VAL_PROPOSTA sums
            // the payments of that same negotiation; negotiations 1 and 2 with payments of 300 and
            // 700 in negotiation 2 give 2 and 1000. FAT_VENDEDOR, CAC_CONTATO and FAT_CLIENTE are
            // comma joins, so a proposal without a seller, contact or linked client is left out.
            Sql = " select PROP.PROPOSTA, " +
       "       case PROP.TIPO_VENDA " +
       "         when 'N' then " +
       "           MO.DES_MODELO " +
       "         else " +
       "           MO2.DES_MODELO end DES_MODELO, " +
       "       VEI.FORMULA, " +
       "       (select max(PAG2.NEGOCIACAO) " +
       "          from VEI_PAGAMENTO PAG2 " +
       "         where PAG2.EMPRESA = PROP.EMPRESA " +
       "           and PAG2.REVENDA = PROP.REVENDA " +
       "           and PAG2.PROPOSTA = PROP.PROPOSTA) NEGOCIACAO_ATUAL, " +
       "       PROP.DTA_EMISSAO, " +
       "       (select sum(PAG.VAL_PAGAMENTO) " +
       "          from VEI_PAGAMENTO PAG " +
       "         where PAG.EMPRESA = PROP.EMPRESA " +
       "           and PAG.REVENDA = PROP.REVENDA " +
       "           and PAG.PROPOSTA = PROP.PROPOSTA " +
       "           and PAG.NEGOCIACAO = " +
       "               (select max(PAG2.NEGOCIACAO) " +
       "                  from VEI_PAGAMENTO PAG2 " +
       "                 where PAG2.EMPRESA = PROP.EMPRESA " +
       "                   and PAG2.REVENDA = PROP.REVENDA " +
       "                   and PAG2.PROPOSTA = PROP.PROPOSTA)) VAL_PROPOSTA, " +
       "       " +
       "       case PROP.TIPO_VENDA " +
       "         when 'N' then " +
       "           FICHA.ANO_FABRICACAO " +
       "         else " +
       "           VPV.ANO_FABRICA end ANO_FABRICACAO, " +
       "       " +
       "       case PROP.TIPO_VENDA " +
       "         when 'N' then " +
       "           FICHA.ANO_MODELO " +
       "         else " +
       "           VPV.ANO_MODELO end ANO_MODELO, " +
       "       " +
       "       VEI.QUILOMETRAGEM, " +
       "       case PROP.TIPO_VENDA " +
       "         when 'N' then " +
       "           COR.DES_COR " +
       "         else " +
       "           COR2.DES_COR end DES_COR, " +
       "       " +
       "       case PROP.TIPO_VENDA " +
       "         when 'N' then " +
       "           COMB.DES_COMBUSTIVEL " +
       "         else " +
       "           COMB2.DES_COMBUSTIVEL end DES_COMBUSTIVEL, " +
       "       " +
       "       VEI.DTA_INICIO_CORRECAO, " +
       "       VEI.DTA_FAT_FABRICA, " +
       "       VEI.DTA_ENTRADA, " +
       "       " +
       "      FV.NOME NOME_VENDEDOR, " +
       "      CLI.NOME NOME_CLIENTE, " +
       "       " +
       "       (select count(*) " +
       "          from VEI_PROPOSTA PROP2, CAC_CONTATO CC2 " +
       "         where PROP2.EMPRESA = CC2.EMPRESA " +
       "           and PROP2.REVENDA = CC2.REVENDA " +
       "           and PROP2.CONTATO = CC2.CONTATO " +
       "           and PROP2.SITUACAO in ('7', '9') " +
       "           and CC2.CLIENTE = CC.CLIENTE) VEICULOS_COMPRADOS, " +
       "       PROP.* " +
       "  from VEI_PROPOSTA PROP " +

       "  left join VEI_PROPOSTA_VEICULO VPV " +
       "    on (PROP.EMPRESA = VPV.EMPRESA and PROP.REVENDA = VPV.REVENDA and PROP.PROPOSTA = VPV.PROPOSTA) " +
       "  left join VEI_VEICULO VEI " +
       "    on (PROP.EMPRESA = VEI.EMPRESA and PROP.VEICULO = VEI.VEICULO) " +
       "  left join VEI_MODELO MO " +
       "    on (VEI.EMPRESA = MO.EMPRESA and VEI.MODELO = MO.MODELO) " +
       "  left join VEI_MODELO MO2 " +
       "    on (VPV.EMPRESA = MO2.EMPRESA and VPV.MODELO = MO2.MODELO) " +
       "  left join OFI_FICHA_SEGUIMENTO FICHA " +
       "    on (VEI.CHASSI = FICHA.CHASSI) " +
       "  left join VEI_COR COR " +
       "    on (VEI.EMPRESA = COR.EMPRESA and VEI.COR = COR.COR) " +
       "  left join VEI_COR COR2 " +
       "    on (VPV.EMPRESA = COR2.EMPRESA and VPV.COR = COR2.COR) " +
       "  left join VEI_COMBUSTIVEL COMB " +
       "    on (FICHA.COMBUSTIVEL = COMB.COMBUSTIVEL) " +
       "  left join VEI_COMBUSTIVEL COMB2 " +
       "    on (VPV.COMBUSTIVEL = COMB2.COMBUSTIVEL), " +
       "    FAT_VENDEDOR FV, " +
       "    CAC_CONTATO CC, " +
       "    FAT_CLIENTE CLI " +
       " where PROP.EMPRESA = FV.EMPRESA " +
       "   and PROP.REVENDA = FV.REVENDA " +
       "   and PROP.VENDEDOR = FV.VENDEDOR " +
       "   and CC.EMPRESA = PROP.EMPRESA " +
       "   and CC.REVENDA = PROP.REVENDA " +
       "   and CC.CONTATO = PROP.CONTATO " +
       "   and CC.CLIENTE = CLI.CLIENTE " +
       "   and PROP.EMPRESA = " + empresa.ToString() +
       "   and PROP.REVENDA = " + revenda.ToString();


            // The proposal filter is added only when CodigoProposta is non-empty and parses as a
            // whole number; a null or non-numeric code lists every proposal of the empresa and
            // revenda, newest emission first.
            if (CarregaProp.CodigoProposta != "" && long.TryParse(CarregaProp.CodigoProposta, out long codigoProposta))
            {
                Sql = Sql + "   and PROP.PROPOSTA = " + codigoProposta.ToString();
            }
            Sql = Sql + " order by PROP.DTA_EMISSAO desc, PROP.PROPOSTA ";

            DataSet dsPropostas = Conexao.GetInstance().GetData(Sql, null, false);

            return "";

        }
    }
}
