/*
 * Maintains fiscal operation codes in FAT_CODFISCAL_OPERACAO, keyed by EMPRESA, REVENDA and
 * CODFISCAL_OPERACAO, together with their per-state rows in FAT_CFOP_UF. Insert and update first
 * confirm through ExisteCodFiscalServico that the referenced service code exists, then bind the
 * model's properties to named parameters. After writing, they record an audit entry through the
 * shared FuncoesGerais with operation I, A or E and a key built as empresa-revenda-code. Update
 * and delete read the current row with GetCodigoFiscal before writing, so the log keeps the prior
 * state. The per-state methods write without validation or logging.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;

namespace MelveLin.Modulos.Geral
{
    public class ManutencaoCodigoFiscalModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper for list queries and audit logging; GetObservacaoPadrao builds its own
        /// instance instead.
        /// </summary>
        private readonly FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Column aliases match the model's property names so Obter can fill them. The same names
        /// serve as the named parameters in the insert and update, so one model round-trips.
        /// COALESCE makes a null INDTOT read back as 1 in IndTotValido.
        /// </summary>
        public ManutencaoCodigoFiscalModels GetCodigoFiscal(int Empresa, int Revenda, int codFiscalOperacao)
        {
            string comandoSQL = $@"select EMPRESA as empresa, 
                        REVENDA as revenda,
                        CODFISCAL_OPERACAO as codFiscalOperacao,
                        ANTECIPACAO as antecipacao,
                        DES_CODFISCAL_OPERACAO as desCodFiscalOperacao,
                        CODFISCAL_SERVICO as codigoFiscalServico,
                        CODIGO_LIVROFISCAL as codigoLivroFiscal, 
                        ALIQUOTA_ICMS as aliquotaICMS, 
                        ICMS_RETIDO as ICMSRetido, 
                        ICMS_RETIDO_SUBST as ICMSRetidoSubst, 
                        SOMA_ICMS_RETIDO as somaICMSRetido, 
                        SOMA_ICMS_RETIDO_NOTA as somaICMSRetidoNota,
                        ARREDONDA_ICMS as arredondaICMS, 
                        CODIGO_ECF as codigoECF, 
                        PAGA_COMISSAO as pagaComissao, 
                        ENVIA_GARANTIA as enviaGarantia,
                        OBS_PADRAO as obsPadrao, 
                        CALCULAICMS_NAOGRAVA_NANF as calculaICMSNaoGravaNANF, 
                        FORMA_CALC_ICMSRET_DENTROUF as formaCalcICMSRetDentroUF,
                        IMP_ICMSRET_CAMPOS_NOTA as IMPICMSRetCamposNota, 
                        IMP_ICMSRET_ESPACO_FISCO as IMPICMSRetCamposFisco, 
                        CALC_ICMS_RETIDO_SEM_SOMARNF as calcICMSRetidoSemSomarNF, 
                        IMP_ICMSNORMAL_DADOS_ADIC as IMPICMSNormalDadosAdic, 
                        SOMA_ICMS_RETIDO_NOTA_DE as somaICMSRetidoNotaDE,
                        USO_COMB_LUBRIF as usoCombLubrif, 
                        SOMA_ICMS_RETIDO_NOTA_PF as somaICMSRetNotaPF, 
                        MODAL_BASE_CALC_ICMS_ST as modalBaseCalcICMSST, 
                        ICMS_RETIDO_RECOLHER as ICMSRetidoRecolher,
                        ICMS_RETIDO_RECOLHER_DIREFENCA as ICMSRetidoRecolherDiferenca,
                        CALCULAR_ICMS_ST_BRUTO as calcularICMSSTBruto, 
                        IMPRIME_ICMSST_ULTIMA_COMPRA as imprimeICMSSTUltimaCompra,
                        CFOP_EXIGE_TRANSPORTADORA as CFOPExigeTransportadora, 
                        COD_SERVICO_ISSQN as codigoServicoISSQN,
                        CALCULA_ICMS_DIFERIDO as calculaICMSDiferido, 
                        ALIQ_DIFERIMENTO_ICMS as aliquotaDiferimentoICMS,
                        GRAVAR_ICMS_OPER_PROP as gravarICMSOperProp, 
                        IDENT_DESTINO as identDestino, 
                        RETORNO_DEVOLUCAO as retornoDevolucao,
                        PCT_FECOP as percentualFECOP,
                        CALC_ICMS_DIFER_NT201305 as calcICMSDiferNT201350, 
                        GRAVAR_ICMSST_SAIDAS as gravarICMSSTSaidas, 
                        SIMPLES_REMESSA_LANRERIA as simplesRemessaLANRERIA,
                        CALC_ICMS_PRECO_SUGERIDO as CalcIcmsPrecoSugerido,
                        COD_MOT_REST_COMPL as CodMotRestCompl,
                        COD_MOT_COMPL_TAB57 as CodMotCompl,
                        COD_DIPAM_B as CodDipamB,
                        CALCULA_ICMS_ANTECIPADO as CalculaICMSAntecipado,
                        IPI_TAG_VIPIDEVOL as TagVIPIDevol,
                        DIFAL_CONTRIBUINTE_190_2022 as DifalContribuinte,
                        CALC_BC_ICMS_CARGATRIB as CalculaIcmsCargaTrib,
                        CALCULA_ST_CARGATRIB as CalculaSTCargaTrib,
                        COALESCE(INDTOT,1) as IndTotValido,
                        CALC_TRANSF_ICMS_MEDIA as CalcTransfIcmsMedia
                        from FAT_CODFISCAL_OPERACAO where EMPRESA = {Empresa} and REVENDA = {Revenda} and CODFISCAL_OPERACAO = {codFiscalOperacao}";

            return DbContext.Obter<ManutencaoCodigoFiscalModels>(comandoSQL, true);

        }

        /// <summary>
        /// Returns the code and description columns for one company and revenda through
        /// BuscaParametros; for Empresa 1 and Revenda 2 the filter text is EMPRESA =1 and REVENDA
        /// =2.
        /// </summary>
        public DataSet GetListaCodigoFiscal(int Empresa, int Revenda)
        {
            DataSet retorno;

            retorno = funcoes.BuscaParametros(new[] { "CODFISCAL_OPERACAO", "DES_CODFISCAL_OPERACAO" }, "FAT_CODFISCAL_OPERACAO", new[] { "EMPRESA =" + Empresa.ToString() + " and REVENDA =" + Revenda.ToString() });

            return retorno;
        }

        /// <summary>
        /// Validates the service code, derives identDestino from codigoLivroFiscal, inserts the row
        /// and logs it. If validation throws, nothing is written or logged.
        /// </summary>
        public void PostCodigoFiscal(ManutencaoCodigoFiscalModels request)
        {
            ExisteCodFiscalServico(request.empresa, request.revenda, request.codigoFiscalServico);

            // Takes the character that CNPUtils.Copy returns for position 1, length 1 of the book
            // code's text.
            var cnpUtils = CNPUtils.Copy(request.codigoLivroFiscal.ToString(), 1, 1);

            // Digits pair up to one destination: 1 or 5 gives 1, 2 or 6 gives 2, and 3 or 7 gives
            // 3. For example, an extracted 6 stores 2. Any other character keeps the identDestino
            // sent in the request.
            if (cnpUtils == "1" || cnpUtils == "5") { request.identDestino = 1; }
            else if (cnpUtils == "2" || cnpUtils == "6") { request.identDestino = 2; }
            else if (cnpUtils == "3" || cnpUtils == "7") { request.identDestino = 3; }

            // Each :name is bound from the request property of the same name, so renaming a model
            // property breaks the binding. The column list and the value list pair up by position
            // and must stay aligned. IDENT_DESTINO receives the value set above, and INDTOT comes
            // from IndTotValido.
            string insertPostCodigoFiscal = @"insert into FAT_CODFISCAL_OPERACAO (EMPRESA, REVENDA, CODFISCAL_OPERACAO, ANTECIPACAO, DES_CODFISCAL_OPERACAO,
            CODFISCAL_SERVICO, CODIGO_LIVROFISCAL, ALIQUOTA_ICMS, ICMS_RETIDO, ICMS_RETIDO_SUBST, SOMA_ICMS_RETIDO, SOMA_ICMS_RETIDO_NOTA,
            ARREDONDA_ICMS, CODIGO_ECF, PAGA_COMISSAO, ENVIA_GARANTIA, OBS_PADRAO, CALCULAICMS_NAOGRAVA_NANF, FORMA_CALC_ICMSRET_DENTROUF,
            IMP_ICMSRET_CAMPOS_NOTA, IMP_ICMSRET_ESPACO_FISCO, CALC_ICMS_RETIDO_SEM_SOMARNF, IMP_ICMSNORMAL_DADOS_ADIC, SOMA_ICMS_RETIDO_NOTA_DE,
            USO_COMB_LUBRIF, SOMA_ICMS_RETIDO_NOTA_PF, MODAL_BASE_CALC_ICMS_ST, ICMS_RETIDO_RECOLHER, ICMS_RETIDO_RECOLHER_DIREFENCA, CALCULAR_ICMS_ST_BRUTO, 
            IMPRIME_ICMSST_ULTIMA_COMPRA, CFOP_EXIGE_TRANSPORTADORA, COD_SERVICO_ISSQN, CALCULA_ICMS_DIFERIDO, ALIQ_DIFERIMENTO_ICMS, GRAVAR_ICMS_OPER_PROP, IDENT_DESTINO, 
            RETORNO_DEVOLUCAO, PCT_FECOP, CALC_ICMS_DIFER_NT201305, GRAVAR_ICMSST_SAIDAS, SIMPLES_REMESSA_LANRERIA, CALC_ICMS_PRECO_SUGERIDO, COD_MOT_REST_COMPL, COD_MOT_COMPL_TAB57, 
            COD_DIPAM_B, CALCULA_ICMS_ANTECIPADO, IPI_TAG_VIPIDEVOL, DIFAL_CONTRIBUINTE_190_2022, CALC_BC_ICMS_CARGATRIB, CALCULA_ST_CARGATRIB, INDTOT, CALC_TRANSF_ICMS_MEDIA) values (
            :empresa,
            :revenda,
            :codFiscalOperacao,
            :antecipacao,
            :desCodFiscalOperacao,
            :codigoFiscalServico,
            :codigoLivroFiscal,
            :aliquotaICMS,
            :ICMSRetido,
            :ICMSRetidoSubst,
            :somaICMSRetido,
            :somaICMSRetidoNota,
            :arredondaICMS,
            :codigoECF,
            :pagaComissao,
            :enviaGarantia,
            :obsPadrao,
            :calculaICMSNaoGravaNANF,
            :formaCalcICMSRetDentroUF,
            :IMPICMSRetCamposNota,
            :IMPICMSRetCamposFisco,
            :calcICMSRetidoSemSomarNF,
            :IMPICMSNormalDadosAdic,
            :somaICMSRetidoNotaDE,
            :usoCombLubrif,
            :somaICMSRetNotaPF,
            :modalBaseCalcICMSST,
            :ICMSRetidoRecolher,
            :ICMSRetidoRecolherDiferenca,
            :calcularICMSSTBruto,
            :imprimeICMSSTUltimaCompra,
            :CFOPExigeTransportadora,
            :codigoServicoISSQN,
            :calculaICMSDiferido,
            :aliquotaDiferimentoICMS,
            :gravarICMSOperProp,
            :identDestino,
            :retornoDevolucao,
            :percentualFECOP,
            :calcICMSDiferNT201350,
            :gravarICMSSTSaidas,
            :simplesRemessaLANRERIA,
            :CalcIcmsPrecoSugerido,
            :CodMotRestCompl,
            :CodMotCompl,
            :CodDipamB,
            :CalculaICMSAntecipado,
            :TagVIPIDevol,
            :DifalContribuinte,
            :CalculaIcmsCargaTrib,
            :CalculaSTCargaTrib,
            :IndTotValido,
            :CalcTransfIcmsMedia)";

            // Execute takes the request object as the parameter source for the statement above.
            DbContext.Execute(insertPostCodigoFiscal, request);

            // Logs an insert (I) with the request as both the before and the after image; the key
            // for company 1, revenda 2, code 5102 is 1-2-5102.
            funcoes.GravaLogAlteracao(request.empresa, request.revenda,
                                        "I",
                                        "FAT_CODFISCAL_OPERACAO",
                                        $"{request.empresa}-{request.revenda}-{request.codFiscalOperacao}",
                                        request, request);
        }

        /// <summary>
        /// Lists the standard observation codes and abbreviations in GER_OBSERVACAO_PADRAO for one
        /// company and revenda, using the same filter shape as GetListaCodigoFiscal.
        /// </summary>
        public DataSet GetObservacaoPadrao(int Empresa, int Revenda)
        {
            return new FuncoesGerais().BuscaParametros(new[] { "OBSERVACAO_PADRAO", "ABREVIADA" }, "GER_OBSERVACAO_PADRAO", new[] { " EMPRESA =" + Empresa.ToString() + " and REVENDA =" + Revenda.ToString() });
        }

        /// <summary>
        /// codigoFiscalOperaoOriginal locates the existing row, which lets the update also change
        /// CODFISCAL_OPERACAO itself to request.codFiscalOperacao. Unlike PostCodigoFiscal,
        /// identDestino is not derived here; the request's value is written as is.
        /// </summary>
        public void PutCodigoFiscal(ManutencaoCodigoFiscalModels request, int codigoFiscalOperaoOriginal)
        {
            ExisteCodFiscalServico(request.empresa, request.revenda, request.codigoFiscalServico);

            ManutencaoCodigoFiscalModels LogCodFiscalOP;

            // Read before the update so the log holds the prior values. Moving it after the update
            // would capture the new state, or nothing at all when the code was changed.
            LogCodFiscalOP = GetCodigoFiscal(request.empresa, request.revenda, codigoFiscalOperaoOriginal);

            // The row is matched by the original code interpolated into the text, while EMPRESA
            // and REVENDA are bound from the request. Those two therefore identify the row and
            // cannot be changed by this statement.
            string updateCodigoFiscal = $@"update FAT_CODFISCAL_OPERACAO set
                CODFISCAL_OPERACAO = :codFiscalOperacao,
                ANTECIPACAO = :antecipacao,
                DES_CODFISCAL_OPERACAO = :desCodFiscalOperacao,
                CODFISCAL_SERVICO = :codigoFiscalServico,
                CODIGO_LIVROFISCAL = :codigoLivroFiscal,
                ALIQUOTA_ICMS = :aliquotaICMS,
                ICMS_RETIDO = :ICMSRetido,
                ICMS_RETIDO_SUBST = :ICMSRetidoSubst,
                SOMA_ICMS_RETIDO = :somaICMSRetido,
                SOMA_ICMS_RETIDO_NOTA = :somaICMSRetidoNota,
                ARREDONDA_ICMS = :arredondaICMS,
                CODIGO_ECF = :codigoECF,
                PAGA_COMISSAO = :pagaComissao,
                ENVIA_GARANTIA = :enviaGarantia,
                OBS_PADRAO = :obsPadrao,
                CALCULAICMS_NAOGRAVA_NANF = :calculaICMSNaoGravaNANF,
                FORMA_CALC_ICMSRET_DENTROUF = :formaCalcICMSRetDentroUF,
                IMP_ICMSRET_CAMPOS_NOTA = :IMPICMSRetCamposNota,
                IMP_ICMSRET_ESPACO_FISCO = :IMPICMSRetCamposFisco,
                CALC_ICMS_RETIDO_SEM_SOMARNF = :calcICMSRetidoSemSomarNF,
                IMP_ICMSNORMAL_DADOS_ADIC = :IMPICMSNormalDadosAdic,
                SOMA_ICMS_RETIDO_NOTA_DE = :somaICMSRetidoNotaDE ,
                USO_COMB_LUBRIF = :usoCombLubrif,
                SOMA_ICMS_RETIDO_NOTA_PF = :somaICMSRetNotaPF,
                MODAL_BASE_CALC_ICMS_ST = :modalBaseCalcICMSST,
                ICMS_RETIDO_RECOLHER = :ICMSRetidoRecolher,
                ICMS_RETIDO_RECOLHER_DIREFENCA = :ICMSRetidoRecolherDiferenca,
                CALCULAR_ICMS_ST_BRUTO = :calcularICMSSTBruto,
                IMPRIME_ICMSST_ULTIMA_COMPRA = :imprimeICMSSTUltimaCompra,
                CFOP_EXIGE_TRANSPORTADORA = :CFOPExigeTransportadora,
                COD_SERVICO_ISSQN = :codigoServicoISSQN,
                CALCULA_ICMS_DIFERIDO = :calculaICMSDiferido,
                ALIQ_DIFERIMENTO_ICMS = :aliquotaDiferimentoICMS,
                GRAVAR_ICMS_OPER_PROP = :gravarICMSOperProp,
                IDENT_DESTINO = :identDestino,
                RETORNO_DEVOLUCAO = :retornoDevolucao,
                PCT_FECOP = :percentualFECOP,
                CALC_ICMS_DIFER_NT201305 = :calcICMSDiferNT201350,
                GRAVAR_ICMSST_SAIDAS = :gravarICMSSTSaidas,
                SIMPLES_REMESSA_LANRERIA = :simplesRemessaLANRERIA,
                CALC_ICMS_PRECO_SUGERIDO = :CalcIcmsPrecoSugerido,
                COD_MOT_REST_COMPL = :CodMotRestCompl,
                COD_MOT_COMPL_TAB57 = :CodMotCompl,
                COD_DIPAM_B = :CodDipamB,
                CALCULA_ICMS_ANTECIPADO = :CalculaICMSAntecipado,
                IPI_TAG_VIPIDEVOL = :TagVIPIDevol,
                DIFAL_CONTRIBUINTE_190_2022 = :DifalContribuinte,
                CALC_BC_ICMS_CARGATRIB = :CalculaIcmsCargaTrib,
                CALCULA_ST_CARGATRIB = :CalculaSTCargaTrib,
                INDTOT = :IndTotValido,
                CALC_TRANSF_ICMS_MEDIA = :CalcTransfIcmsMedia
                where EMPRESA = :empresa and REVENDA = :revenda and CODFISCAL_OPERACAO = {codigoFiscalOperaoOriginal}";

            DbContext.Execute(updateCodigoFiscal, request);

            // Logs an alteration (A) with the old snapshot and the request. The key uses the new
            // code, so changing 5102 to 5103 for company 1, revenda 2 logs under 1-2-5103.
            funcoes.GravaLogAlteracao(request.empresa, request.revenda,
                                        "A",
                                        "FAT_CODFISCAL_OPERACAO",
                                        $"{request.empresa}-{request.revenda}-{request.codFiscalOperacao}",
                                        LogCodFiscalOP, request);
        }

        /// <summary>
        /// Snapshots the row before deleting it so the log can record what was removed.
        /// </summary>
        public void DeleteCodigoFiscal(int Empresa, int Revenda, int Codigo)
        {
            ManutencaoCodigoFiscalModels codFiscalOP;

            codFiscalOP = GetCodigoFiscal(Empresa, Revenda, Codigo);

            // Deletes by the three key columns, inlined as integers.
            string comandoSQL = "delete from FAT_CODFISCAL_OPERACAO where EMPRESA =" + Empresa.ToString() + " and REVENDA =" + Revenda.ToString() + " and CODFISCAL_OPERACAO =" + Codigo.ToString();

            DbContext.Execute(comandoSQL);

            // Logs an exclusion (E), passing the same pre-delete snapshot as both images.
            funcoes.GravaLogAlteracao(Empresa, Revenda,
                                        "E",
                                        "FAT_CODFISCAL_OPERACAO",
                                        $"{Empresa}-{Revenda}-{Codigo}",
                                        codFiscalOP, codFiscalOP);
        }

        /// <summary>
        /// Returns the per-state rows of one fiscal code ordered by UF, with aliases matching
        /// FatCfopUfModelOld so ObterLista can map them.
        /// </summary>
        public FatCfopUfModelOld[] GetTabelaCFOP(int empresa, int revenda, int codigoFiscal)
        {
            string comandoSQL = "select   EMPRESA as empresa,\n                                    REVENDA as revenda,\n                                    CODFISCAL_OPERACAO as codfiscalOperacao,\n                                    UF as uf,\n                                    ALIQ_ICMS_UF_DESTINO as aliqIcmsUfDestino,\n                                    ALIQ_ICMS_UF_ENVOLVI as aliqIcmsUfEnvolvi,\n                                    ALIQ_ICMS_COMB_POBRE as aliqIcmsCombPobre,\n                                    PCT_BASE as pctBase,\n                                    PER_ACRESCIMO_PARTILHA as perAcrescimoPartilha,\n                                    ALIQ_FCP_ST as aliqFcpSt\n                                    from FAT_CFOP_UF where EMPRESA = " + empresa + " and REVENDA = " + revenda + " and CODFISCAL_OPERACAO = " + codigoFiscal + " ORDER BY UF, CODFISCAL_OPERACAO";

            return DbContext.ObterLista<FatCfopUfModelOld>(comandoSQL).ToArray();

        }

        /// <summary>
        /// Inserts one per-state row, with every value bound from the model's properties, including
        /// company, revenda, code and UF.
        /// </summary>
        public void PostUfCFOP(FatCfopUfModelOld UfCfop)
        {

            string comandoSQL = @"insert into FAT_CFOP_UF 
                            ( EMPRESA , REVENDA , CODFISCAL_OPERACAO , UF , ALIQ_ICMS_UF_DESTINO, ALIQ_ICMS_UF_ENVOLVI, ALIQ_ICMS_COMB_POBRE, PCT_BASE, PER_ACRESCIMO_PARTILHA, ALIQ_FCP_ST ) 
                     values ( :empresa , :revenda , :codfiscalOperacao , :uf , :aliqIcmsUfDestino, :aliqIcmsUfEnvolvi, :aliqIcmsCombPobre, :pctBase, :perAcrescimoPartilha, :aliqFcpSt )";

            DbContext.Execute(comandoSQL, UfCfop);
        }

        /// <summary>
        /// The existing row is found by the codigoFiscalOperacao and uf arguments, while the SET
        /// takes the new code and UF from the model, so both can change; company and revenda in the
        /// WHERE come from the model. Single quotes in uf are doubled, so A'B becomes 'A''B'. A
        /// null uf concatenates as empty and gives UF = ''.
        /// </summary>
        public void PutUfCFOP(FatCfopUfModelOld UfCfop, int codigoFiscalOperacao, string uf)
        {
            string comandoSQL = "update FAT_CFOP_UF set   CODFISCAL_OPERACAO = :codfiscalOperacao,\n                                                    UF = :uf,\n                                                    ALIQ_ICMS_UF_DESTINO = :aliqIcmsUfDestino,\n                                                    ALIQ_ICMS_UF_ENVOLVI = :aliqIcmsUfEnvolvi,\n                                                    ALIQ_ICMS_COMB_POBRE = :aliqIcmsCombPobre,\n                                                    PCT_BASE = :pctBase,\n                                                    PER_ACRESCIMO_PARTILHA = :perAcrescimoPartilha,\n                                                    ALIQ_FCP_ST = :aliqFcpSt where EMPRESA = :empresa and REVENDA = :revenda and CODFISCAL_OPERACAO = " + codigoFiscalOperacao + " and UF = '" + uf?.Replace("'", "''") + "'";

            DbContext.Execute(comandoSQL, UfCfop);
        }

        /// <summary>
        /// Company, revenda and code are inlined as numbers, while uf is bound as the :uf parameter
        /// through an anonymous object.
        /// </summary>
        public void DeleteUfCFOP(int empresa, int revenda, int codigoFiscalOperacao, string uf)
        {
            string comandoSQL = "delete from FAT_CFOP_UF where EMPRESA = " + empresa + " and REVENDA = " + revenda + " and CODFISCAL_OPERACAO = " + codigoFiscalOperacao + " and UF = :uf";

            DbContext.Execute(comandoSQL, new { uf });
        }

        /// <summary>
        /// Throws BeltaroException unless a fiscal code row with that number exists for the company
        /// and revenda. A null codigoFiscal makes the lifted comparison false and a negative one
        /// fails it, so both skip the check; 0 and above are looked up.
        /// </summary>
        public void ExisteCodFiscalServico(int empresa, int revenda, int? codigoFiscal)
        {
            if (codigoFiscal >= 0)
            {
                string comandolSQL = $"select CODFISCAL_OPERACAO from FAT_CODFISCAL_OPERACAO where EMPRESA = {empresa} and REVENDA = {revenda} and CODFISCAL_OPERACAO = {codigoFiscal}";
                // A scalar of zero or less is taken as not found.
                if (DbContext.ExecuteScalar<int>(comandolSQL, new { empresa, revenda, codigoFiscal }) <= 0)
                {
                    throw new BeltaroException("Não existe o código informado no campo [Cód. Fiscal para Serviços] cadastrado na revenda.");
                }
            }
        }
    }
}
