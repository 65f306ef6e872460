/*
 * Reads and writes rows of FAT_REF_CODIGO_FISCAL and runs lookups that join it to the transaction,
 * tax-code, operation, situation and state tables. The update, delete, existence and benefit-code
 * methods pick a row by six columns: EMPRESA, REVENDA, TIPO_TRANSACAO, UF, CATEGORIA and
 * CODIGO_TRIBUTACAO_ORI. The listing, update, delete and existence methods build SQL text with
 * integers inlined and strings passed through EscapaTexto. The vehicle queries bind values as
 * named parameters. PostDuplicacaoFatRefCodigoFiscal fans one request out into many inserts and
 * calls VerificaBanco before each PostFatRefCodigoFiscal, so existing combinations are skipped.
 * The recebimento methods fill a selection list whose ';'-joined key layout
 * RetornaCamposSelRegistroOperacao splits back into fields.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatRefCodigoFiscalModulo : BaseModulo
    {
        /// <summary>
        /// Passes every argument straight to GerRetornaCodigoFiscalDeOperacao.RetornaCFO and adds
        /// two trailing nulls and a 0, so all the logic for choosing the code lives in that call.
        /// pIndicadorPresenca defaults to 0 when callers leave it out.
        /// </summary>
        public int RetornaCFO(int empresa, int revenda, string UF, string tipoTransacao, int codigoCliente, int codigoTributacao, string tipoItem, string ufForaMunicipio, long? NCM, int pIndicadorPresenca = 0)
        {
            return GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, UF, tipoTransacao, codigoCliente, codigoTributacao, tipoItem, ufForaMunicipio, NCM, pIndicadorPresenca, null, null, 0);
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// O'X becomes O''X. A null input stays null through the ?. operator, and interpolation
        /// then writes it as an empty literal ''.
        /// </summary>
        private static string EscapaTexto(string valor)
        {
            return valor?.Replace("'", "''");
        }

        /// <summary>
        /// Lists the rows of one EMPRESA/REVENDA ordered by TIPO_TRANSACAO. When todasReferencias
        /// is true the request is never read and may be null. When it is false, request must not be
        /// null, and each non-empty field adds one AND filter.
        /// </summary>
        public List<FatRefCodigoFiscalModel> GetFatRefCodigoFiscal(int empresa, int revenda, bool todasReferencias, FatRefCodigoFiscalSearchRequest request)
        {
            var sql = GetSelectString() +
                       $" WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ";
            // Filters only apply in this branch. Null or empty fields are skipped rather than
            // matched against empty text, so a request with every field empty returns the same
            // rows as todasReferencias = true.
            if (!todasReferencias)
            {
                if (!String.IsNullOrEmpty(request.TipoTransacao))
                {
                    sql += " AND TIPO_TRANSACAO = '" + EscapaTexto(request.TipoTransacao) + "' ";
                }
                if (!String.IsNullOrEmpty(request.UF))
                {
                    sql += " AND UF = '" + EscapaTexto(request.UF) + "' ";
                }
                if (!String.IsNullOrEmpty(request.Categoria))
                {
                    // CATEGORIA is compared as quoted text here, while VerificaBanco,
                    // PutFatRefCodigoFiscal and DeleteFatRefCodigoFiscal inline it as a number.
                    // For empresa 1, revenda 2, UF "SP" and Categoria "3", the SQL ends with WHERE
                    // EMPRESA = 1 AND REVENDA = 2 AND UF = 'SP' AND CATEGORIA = '3' ORDER BY
                    // TIPO_TRANSACAO.
                    sql += " AND CATEGORIA = '" + EscapaTexto(request.Categoria) + "' ";
                }
                if (!String.IsNullOrEmpty(request.CodFiscalOperacao))
                {
                    sql += " AND CODFISCAL_OPERACAO = '" + EscapaTexto(request.CodFiscalOperacao) + "' ";
                }
                if (!String.IsNullOrEmpty(request.CodigoTributacao))
                {
                    sql += " AND CODIGO_TRIBUTACAO = '" + EscapaTexto(request.CodigoTributacao) + "' ";
                }
                if (!String.IsNullOrEmpty(request.CodigoTributacaoOri))
                {
                    sql += " AND CODIGO_TRIBUTACAO_ORI = '" + EscapaTexto(request.CodigoTributacaoOri) + "' ";

                }
            }
            // ORDER BY must be appended last because all the optional AND filters above are
            // concatenated onto the WHERE clause before it.
            sql += " ORDER BY TIPO_TRANSACAO";
            return Conexao.GetInstance().ObterLista<FatRefCodigoFiscalModel>(sql, false);
        }

        /// <summary>
        /// The column aliases match the FatRefCodigoFiscalModel property names, which is how
        /// ObterLista maps columns to properties. The trailing space lets callers append WHERE
        /// directly.
        /// </summary>
        private static string GetSelectString()
        {
            return @"Select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            TIPO_TRANSACAO as TipoTransacao,
                            UF,
                            CATEGORIA as Categoria,
                            CODFISCAL_OPERACAO as CodFiscalOperacao,
                            SITUACAO as Situacao,
                            CODIGO_TRIBUTACAO as CodigoTributacao,
                            PCT_MARGEM_LUCRO_CFOP as PctMargemLucroCFOP,
                            CODIGO_TRIBUTACAO_ORI as CodigoTributacaoOri,
                            COD_BENEF_FISCAL as CodBenefFiscal
                    from FAT_REF_CODIGO_FISCAL ";
        }

        /// <summary>
        /// Returns true when a row already exists for the six columns that PutFatRefCodigoFiscal
        /// and DeleteFatRefCodigoFiscal also use to pick a row. PostDuplicacaoFatRefCodigoFiscal
        /// calls it before every insert so an existing combination is not inserted twice.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, string tipoTransacao, int categoria, string uf, int codTriOri)
        {
            var sql = $"Select * from FAT_REF_CODIGO_FISCAL " +
                                $"where EMPRESA = {empresa} and " +
                                $"REVENDA = {revenda} and " +
                                $"TIPO_TRANSACAO = '{EscapaTexto(tipoTransacao)}' and " +
                                $"UF = '{EscapaTexto(uf)}' and " +
                                $"CATEGORIA = {categoria} and " +
                                $"CODIGO_TRIBUTACAO_ORI = {codTriOri}";
            var teste = Conexao.GetInstance().Obter<FatRefCodigoFiscalModel>(sql, true);
            // Only whether Obter returned an object matters. The row's contents are not read.
            return teste != null;
        }

        /// <summary>
        /// The :Name placeholders are filled from the same-named properties of model, so renaming a
        /// model property means changing the matching placeholder too.
        /// </summary>
        public void PostFatRefCodigoFiscal(FatRefCodigoFiscalModel model)
        {
            var sql = @"insert into FAT_REF_CODIGO_FISCAL
                                    (EMPRESA, REVENDA, TIPO_TRANSACAO, UF, CATEGORIA, CODFISCAL_OPERACAO, SITUACAO, CODIGO_TRIBUTACAO, PCT_MARGEM_LUCRO_CFOP, CODIGO_TRIBUTACAO_ORI, COD_BENEF_FISCAL)
                                values
                                    (:Empresa, :Revenda, :TipoTransacao, :UF, :Categoria, :CodFiscalOperacao, :Situacao, :CodigoTributacao, :PctMargemLucroCFOP, :CodigoTributacaoOri, :CodBenefFiscal)";
            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// The six parameters identify the existing row, and model supplies the new values. Because
        /// TIPO_TRANSACAO, UF, CATEGORIA and CODIGO_TRIBUTACAO_ORI appear in both the SET list and
        /// the WHERE clause, an edit can move a row to a new combination. EMPRESA and REVENDA are
        /// never changed.
        /// </summary>
        public void PutFatRefCodigoFiscal(FatRefCodigoFiscalModel model, int empresa, int revenda, string tipoTransacao, string uf, int categoria, int codTriOri)
        {
            var sql = $@"update FAT_REF_CODIGO_FISCAL set
                                         TIPO_TRANSACAO = :TipoTransacao,
                                         UF = :UF,
                                         CATEGORIA = :Categoria,
                                         CODFISCAL_OPERACAO = :CodFiscalOperacao,
                                         SITUACAO = :Situacao,
                                         CODIGO_TRIBUTACAO = :CodigoTributacao,
                                         PCT_MARGEM_LUCRO_CFOP = :PctMargemLucroCFOP,
                                         CODIGO_TRIBUTACAO_ORI = :CodigoTributacaoOri,
                                         COD_BENEF_FISCAL = :CodBenefFiscal
                                 where
                                         EMPRESA = {empresa} and
                                         REVENDA = {revenda} and
                                         TIPO_TRANSACAO = '{EscapaTexto(tipoTransacao)}' and
                                         UF = '{EscapaTexto(uf)}' and
                                         CATEGORIA = {categoria} and
                                         CODIGO_TRIBUTACAO_ORI = {codTriOri}";
            // The WHERE values are already inlined in the text, so model only fills the :Name
            // placeholders of the SET list.
            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Deletes the row or rows matching the same six columns used by VerificaBanco. The
        /// statement carries no placeholders, so it runs through ManipulasiData without a parameter
        /// object.
        /// </summary>
        public void DeleteFatRefCodigoFiscal(int empresa, int revenda, string tipoTransacao, string uf, int categoria, int codTriOri)
        {
            var sql = $@"delete from FAT_REF_CODIGO_FISCAL 
                                where
                                 EMPRESA = {empresa} and
                                 REVENDA = {revenda} and
                                 TIPO_TRANSACAO = '{EscapaTexto(tipoTransacao)}' and
                                 UF = '{EscapaTexto(uf)}' and
                                 CATEGORIA = {categoria} and
                                 CODIGO_TRIBUTACAO_ORI = {codTriOri}";
            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Builds the cartesian product of four comma-separated lists. Each list joins the
        /// Duplicacao* value with the request's own value, and every combination not yet in the
        /// table becomes an insert. For example, TipoTransacao lists "A,B" and "C", two categories,
        /// one UF and one tax code give 3 × 2 × 1 × 1 = 6 combinations, each checked and possibly
        /// inserted.
        /// </summary>
        public void PostDuplicacaoFatRefCodigoFiscal(DuplicacaoRequest request)
        {
            // The split does not trim elements, so "A, B" yields " B" with a leading space. That
            // value is then checked and stored with the space.
            var TipoTransacao = (request.DuplicacaoTipoTransacao + "," + request.TipoTransacao).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // If DuplicacaoCategoria is null or empty, the joined string starts with a comma; the
            // resulting empty element is dropped by the split. A whitespace-only or non-numeric
            // element still makes int.Parse throw a FormatException. The same applies to
            // CodigoTributacaoOri.
            var Categoria = (request.DuplicacaoCategoria + "," + request.Categoria).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var UF = (request.DuplicacaoUF + "," + request.UF).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var CodigoTributacaoOri = (request.DuplicacaoCodigoTributacaoOri + "," + request.CodigoTributacaoOri).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Each insert is committed through its own Execute call. An int.Parse failure partway
            // through leaves earlier combinations already inserted.
            foreach (var item1 in TipoTransacao)
            {
                foreach (var item2 in Categoria)
                {
                    foreach (var item3 in UF)
                    {
                        foreach (var item4 in CodigoTributacaoOri)
                        {
                            // item2 and item4 are parsed here for the existence check and again in
                            // the model below, so a bad value throws before any insert for that
                            // combination.
                            if (!VerificaBanco(request.Empresa, request.Revenda, item1, int.Parse(item2), item3, int.Parse(item4)))
                            {
                                // Only the key columns vary per combination. CodFiscalOperacao,
                                // Situacao, CodigoTributacao, PctMargemLucroCFOP and
                                // CodBenefFiscal are copied unchanged from the request into every
                                // new row.
                                FatRefCodigoFiscalModel model = new FatRefCodigoFiscalModel()
                                {
                                    Empresa = request.Empresa,
                                    Revenda = request.Revenda,
                                    TipoTransacao = item1,
                                    UF = item3,
                                    Categoria = int.Parse(item2),
                                    CodFiscalOperacao = request.CodFiscalOperacao,
                                    Situacao = request.Situacao,
                                    CodigoTributacao = request.CodigoTributacao,
                                    PctMargemLucroCFOP = request.PctMargemLucroCFOP,
                                    CodigoTributacaoOri = int.Parse(item4),
                                    CodBenefFiscal = request.CodBenefFiscal
                                };
                                PostFatRefCodigoFiscal(model);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Reads COD_BENEF_FISCAL for one row. The codigoTributacao argument is matched against
        /// CODIGO_TRIBUTACAO_ORI, not CODIGO_TRIBUTACAO.
        /// </summary>
        public string RetornaCodigoBeneficoFiscal(int empresa, int revenda, string tipoTransacao, string uf, int categoria, int codigoTributacao)
        {
            var sql = $@"Select COD_BENEF_FISCAL
                              from FAT_REF_CODIGO_FISCAL
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and TIPO_TRANSACAO = '{EscapaTexto(tipoTransacao)}'
                               and UF = '{EscapaTexto(uf)}'
                               and CATEGORIA = {categoria}
                               and CODIGO_TRIBUTACAO_ORI = {codigoTributacao}";
            return Conexao.GetInstance().GetScalar<string>(sql);
        }

        /// <summary>
        /// Returns outgoing ('S') vehicle transactions for a state, category and fiscal operation.
        /// The first query reads FAT_REF_CODIGO_FISCAL and tags its rows "RefCFOP". When
        /// posicaoFiscal is given, a second query reads FAT_REF_NCM_COD_TRIB, tags its rows
        /// "RefNCM" and appends them after the first list. Since categoria is bound as a parameter,
        /// a null value gives CF.CATEGORIA = NULL, which matches no rows in SQL.
        /// </summary>
        public List<ListaTransacaoSaidaVeiculos> RetornaTransacoesDisponiveisSaidaVeiculos(
            int empresa,
            int revenda,
            int usuario,
            string uf,
            int? categoria,
            string operacaoFiscal,
            string novoUsado,
            int tributacaoVeiculo,
            long? posicaoFiscal
            )
        {
            // The user's and the group's allowed transaction lists decide the IN filter added
            // below.
            TipoTransacaoUsuarioModel transacoesPermitidas = new UsuariosModulo().TransacoesPermitidasGrupoUsuario(usuario);
            string parametrosformula = @" and TT.TIPO = 'S' 
          and CF.UF = :uf
          and CF.CATEGORIA = :categoria
          and CT.OPERACAO_FISCAL = :operacaoFiscal
          and TT.SUBTIPO_TRANSACAO <> 'N' 
          and TT.UTILIZA_VEICULOS = 'S' ";
            // The user's own list wins over the group list. The group list is used only when the
            // user list is null or empty. When both are null or empty, no IN filter is added and
            // every transaction passing the other filters is returned. Each code is quoted with
            // its single quotes doubled.
            parametrosformula += (transacoesPermitidas != null && transacoesPermitidas.TipoTransacaoUsuario?.Length > 0 ? (" and CF.TIPO_TRANSACAO in (" + string.Join(", ", transacoesPermitidas.TipoTransacaoUsuario.Select(t => "'" + t.Replace("'", "''") + "'")) + ")") :
                                  (transacoesPermitidas != null && transacoesPermitidas.TipoTransacaoGrupo?.Length > 0 ? (" and CF.TIPO_TRANSACAO in (" + string.Join(", ", transacoesPermitidas.TipoTransacaoGrupo.Select(t => "'" + t.Replace("'", "''") + "'")) + ")") : ""));
            // Only the exact value "N" selects the new-vehicle flag. Any other value, including
            // null, filters on the used-vehicle flag.
            if (novoUsado == "N")
            {
                parametrosformula += " and TT.UTILIZA_VEICULOS_NOVOS = 'S' ";
            }
            else
            {
                parametrosformula += " and TT.UTILIZA_VEICULOS_USADOS = 'S' ";
            }

            // Without the new reference mode, a row qualifies only when CODIGO_TRIBUTACAO equals
            // CODIGO_TRIBUTACAO_ORI and both equal tributacaoVeiculo. In the new mode only
            // CODIGO_TRIBUTACAO_ORI has to match.
            if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
            {
                parametrosformula += $@" and CF.CODIGO_TRIBUTACAO = CF.CODIGO_TRIBUTACAO_ORI
                           and CF.CODIGO_TRIBUTACAO = :tributacaoVeiculo ";
            }
            else
            {
                parametrosformula += $@" and CF.CODIGO_TRIBUTACAO_ORI = :tributacaoVeiculo ";
            }

            // The optional filters are interpolated after the fixed WHERE conditions and before
            // ORDER BY. The anonymous object below supplies every :name placeholder used in either
            // the fixed text or the appended filters.
            var sSql = $@" select CF.CODIGO_TRIBUTACAO_ORI CodigoTributacaoOri,   
                   TT.UTILIZA_VEICULOS UtilizaVeiculos,        
                   TT.UTILIZA_VEICULOS_NOVOS,  
                   TT.UTILIZA_VEICULOS_USADOS, 
                   TT.UTILIZA_DESCLIVRE,       
                   CF.PCT_MARGEM_LUCRO_CFOP PctMargemLucroCfop,   
                   CF.TIPO_TRANSACAO TipoTransacao,          
                   CF.UF Uf,                      
                   CF.CATEGORIA Categoria,               
                   CF.CODIGO_TRIBUTACAO CodigoTributacao,       
                   CF.CODFISCAL_OPERACAO CodfiscalOperacao,      
                   CF.SITUACAO Situacao,                
                   CT.OPERACAO_FISCAL,         
                   ST.DES_SITUACAO,            
                   CO.DES_CODFISCAL_OPERACAO,  
                   CO.ALIQUOTA_ICMS AliquotaIcms,           
                   CO.ICMS_RETIDO IcmsRetido,             
                   CO.ICMS_RETIDO_SUBST,       
                   CO.SOMA_ICMS_RETIDO SomaIcmsRetido,        
                   CO.ARREDONDA_ICMS,          
                   CO.PAGA_COMISSAO,           
                   TT.DES_TIPO_TRANSACAO DesTipoTransacao,      
                   TT.TIPO Tipo,                    
                   TT.SUBTIPO_TRANSACAO SubtipoTransacao,       
                   TT.VALORIZACAO Valorizacao,             
                   ES.NOME,                    
                   TT.ARMAZENAGEM Armazenagem,             
                   CO.IMP_ICMSRET_ESPACO_FISCO ImpIcmsretEspacoFisco 
              from FAT_REF_CODIGO_FISCAL CF,   
                   GER_CODIGO_TRIBUTACAO CT,   
                   FAT_CODFISCAL_OPERACAO CO,  
                   FAT_TIPO_TRANSACAO TT,      
                   FAT_CATEGORIA_CLIENTE CC,   
                   VEI_SITUACAO ST,            
                   GER_ESTADO ES               
             where CF.EMPRESA = CO.EMPRESA     
               and CF.REVENDA = CO.REVENDA     
               and CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO    
               and CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO            
               and CF.CATEGORIA = CC.CATEGORIA                      
               and CF.EMPRESA = ST.EMPRESA                          
               and CF.SITUACAO = ST.SITUACAO                        
               and CF.UF = ES.UF                                    
               and CF.EMPRESA = CT.EMPRESA                          
               and CF.CODIGO_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO  
               and CF.EMPRESA = :empresa
               and CF.REVENDA = :revenda
               and coalesce(TT.INATIVO_CONSULTAS, 'N') = 'N'
            {parametrosformula}
             order by CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO ";

            List<ListaTransacaoSaidaVeiculos> retorno = DbContext.ObterLista<ListaTransacaoSaidaVeiculos>(sSql, new
            {
                empresa,
                revenda,
                uf,
                categoria,
                operacaoFiscal,
                tributacaoVeiculo
            });
            // Referencia records which table each row came from, so the caller can tell "RefCFOP"
            // rows from "RefNCM" rows in the combined list.
            foreach (var item in retorno)
            {
                item.Referencia = "RefCFOP";
            }
            if (posicaoFiscal != null)
            {
                // This query builds its own filter set. posicaoFiscal must fall between
                // NCM_INICIAL and NCM_FINAL inclusive. PctMargemLucroCfop is returned as a
                // constant 0, and COD_TRIBUTACAO_DEST fills CodigoTributacao.
                sSql = @" SELECT TT.UTILIZA_PECAS UtilizaPecas,
                          CF.COD_TRIBUTACAO_ORI CodTributacaoOri,
                          TT.UTILIZA_VEICULOS UtilizaVeiculos,
                          TT.UTILIZA_VEICULOS_NOVOS UtilizaVeiculosNovos,
                          TT.UTILIZA_VEICULOS_USADOS UtilizaVeiculosUsados,
                          TT.UTILIZA_OFICINA UtilizaOficina,
                          TT.UTILIZA_DESPESAS UtilizaDespesas,
                          TT.UTILIZA_DESCLIVRE UtilizaDeslivre, 
                          0 PctMargemLucroCfop,
                          CF.TIPO_TRANSACAO TipoTransacao,
                          CF.UF Uf, 
                          CF.CATEGORIA Categoria,
                          CF.COD_TRIBUTACAO_DEST CodigoTributacao,
                          CF.CODFISCAL_OPERACAO CodfiscalOperacao,
                          CF.SITUACAO Situacao,
                          CT.OPERACAO_FISCAL OperacaoFiscal,
                          ST. DES_SITUACAO DesSituacao,
                          CO.DES_CODFISCAL_OPERACAO DesCodfiscalOperacao,
                          CO.ALIQUOTA_ICMS AliquotaIcms,
                          CO.ICMS_RETIDO IcmsRetido,
                          CO.ICMS_RETIDO_SUBST IcmsRetidoSubst,
                          CO.SOMA_ICMS_RETIDO SomaIcmsRetido,
                          CO.ARREDONDA_ICMS ArredondaIcms,
                          CO.CODIGO_ECF CodigoEcf,
                          CO.PAGA_COMISSAO PagaComissao,
                          CO.ENVIA_GARANTIA EnviaGarantia,
                          TT.DES_TIPO_TRANSACAO DesTipoTransacao,
                          TT.TIPO Tipo,
                          TT.SUBTIPO_TRANSACAO SubtipoTransacao,
                          TT.ATUALIZA_DEMANDA AtualizaDemanda,
                          TT.VALORIZACAO Valorizacao,
                          TT.CALCULA_PIS_COFINS CalculaPisCofins,
                          CC.DES_CATEGORIA_CLIENTE DesCategoriaCliente,
                          CC.LINHA_RMP LinhaRmp,
                          CC.LINHA_RMP_VW LinhaRmpVw,
                          CC.CONHECIMENTO_FRETE ConhecimentoFrete,
                          CC.OBJETIVO_VENDAS ObjetivoVendas,
                          CC.PERDESCONTO PerDesconto,
                          CC.INDICA_CONTRATO IndicaContrato,
                          CC.VENDAS_REALIZADAS VendasRealizadas,
                          CC.INDICA_SEGURADORA IndicaSeguradora,
                          CC.ISS_RETIDO IssRetido,
                          ES.NOME Nome,
                          TT.ARMAZENAGEM Armazenagem
                     FROM FAT_REF_NCM_COD_TRIB  CF,
                          GER_CODIGO_TRIBUTACAO  CT,
                          FAT_CODFISCAL_OPERACAO CO,
                          FAT_TIPO_TRANSACAO     TT,
                          FAT_CATEGORIA_CLIENTE  CC,
                          VEI_SITUACAO           ST,
                          GER_ESTADO             ES
                    WHERE CF.EMPRESA = CO.EMPRESA
                      AND CF.REVENDA = CO.REVENDA
                      AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO
                      AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                      AND CF.CATEGORIA = CC.CATEGORIA
                      AND CF.EMPRESA = ST.EMPRESA
                      AND CF.SITUACAO = ST.SITUACAO
                      AND CF.UF = ES.UF
                      AND CF.EMPRESA = CT.EMPRESA
                      AND CF.COD_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO
                      AND CF.EMPRESA = :empresa
                      AND CF.REVENDA = :revenda
                      AND :posicaoFiscal   between CF.NCM_INICIAL AND CF.NCM_FINAL 
                      AND TT.TIPO = 'S'
                      AND CF.UF= :uf
                      AND CF.CATEGORIA = :categoria
                      AND CT.OPERACAO_FISCAL = :operacaoFiscal
                      AND TT.SUBTIPO_TRANSACAO= 'N'
                      AND TT.UTILIZA_VEICULOS = 'S'";
                if (novoUsado == "N")
                {
                    sSql += " AND TT.UTILIZA_VEICULOS_NOVOS = 'S' ";
                }
                else
                {
                    sSql += " AND TT.UTILIZA_VEICULOS_USADOS = 'S' ";
                }

                // Applies the same two reference modes as the first query, but here the old mode
                // compares against CT.CODIGO_TRIBUTACAO, which the join already ties to
                // CF.COD_TRIBUTACAO_ORI.
                if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
                {
                    sSql += @" AND CT.CODIGO_TRIBUTACAO = :tributacaoVeiculo
                                       AND CT.CODIGO_TRIBUTACAO = CF.COD_TRIBUTACAO_ORI ";
                }
                else
                {
                    sSql += $@" and CF.COD_TRIBUTACAO_ORI = :tributacaoVeiculo ";
                }

                sSql += " ORDER BY CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO ";
                List<ListaTransacaoSaidaVeiculos> retornoNCM = DbContext.ObterLista<ListaTransacaoSaidaVeiculos>(sSql, new
                {
                    empresa,
                    revenda,
                    tributacaoVeiculo,
                    categoria,
                    operacaoFiscal,
                    uf,
                    posicaoFiscal
                });
                foreach (var item in retornoNCM)
                {
                    item.Referencia = "RefNCM";
                }

                // The NCM rows are appended, not merged, so each block keeps its own ORDER BY and
                // the whole list is not re-sorted.
                retorno.AddRange(retornoNCM);
            }

            return retorno;
        }

        /// <summary>
        /// Looks up a single entry operation by transaction, CFO code and original tax code. It
        /// joins GER_CODIGO_TRIBUTACAO on CODIGO_TRIBUTACAO and keeps only rows that have a
        /// SITUACAO and whose transaction is not inactive for queries, with INATIVO_CONSULTAS
        /// either null or 'N'.
        /// </summary>
        public OperacaoRecebimentoVeiculoModel RetornaOperacaoRecebimentoVeiculo(
            int empresa,
            int revenda,
            string tipoTransacao,
            int codFiscalOperacao,
            int codigoTributacaoOri
            )
        {
            string sSql = $@"
                               SELECT TT.UTILIZA_PECAS AS UtilizaPecas,
                               TT.UTILIZA_VEICULOS AS UtilizaVeiculos,
                               TT.UTILIZA_VEICULOS_NOVOS AS UtilizaVeiculosNovos,
                               TT.UTILIZA_VEICULOS_USADOS AS UtilizaVeiculosUsados,
                               TT.UTILIZA_OFICINA AS UtilizaOficina,
                               TT.UTILIZA_DESPESAS AS UtilizaDespesas,
                               TT.UTILIZA_DESCLIVRE AS UtilizaDesclivre,
                               CF.TIPO_TRANSACAO AS TipoTransacao,
                               CF.UF AS Uf,
                               CF.CATEGORIA AS Categoria,
                               CF.CODIGO_TRIBUTACAO AS CodigoTributacao,
                               CF.CODIGO_TRIBUTACAO_ORI AS CodigoTributacaoOri,
                               CF.CODFISCAL_OPERACAO AS CodfiscalOperacao,
                               CF.SITUACAO AS Situacao,
                               CT.OPERACAO_FISCAL AS OperacaoFiscal,
                               CO.DES_CODFISCAL_OPERACAO AS DesCodfiscalOperacao,
                               TT.TIPO AS Tipo,
                               TT.SUBTIPO_TRANSACAO AS SubtipoTransacao,
                               TT.CALCULA_PIS_COFINS AS CalculaPisCofins,
                               TT.DES_TIPO_TRANSACAO AS DesTipoTransacao,
                               TT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins,
                               TT.GERAR_FICHA_INDIVIDUAL AS GerarFichaIndividual,
                               TT.ARMAZENAGEM AS Armazenagem,
                               TT.EXCLUIR_ICMS_BASE_PIS_COFINS AS ExcluirIcmsBasePisCofins
                                FROM FAT_REF_CODIGO_FISCAL CF,
                                     GER_CODIGO_TRIBUTACAO CT,
                                     FAT_CODFISCAL_OPERACAO CO,
                                     FAT_TIPO_TRANSACAO TT
                                WHERE CF.EMPRESA = :empresa AND CF.REVENDA = :revenda AND CF.SITUACAO IS NOT NULL
                                AND CF.TIPO_TRANSACAO = :tipoTransacao
                                AND CF.CODFISCAL_OPERACAO = :codFiscalOperacao
                                AND CF.CODIGO_TRIBUTACAO_ORI = :codigoTributacaoOri
                                AND CF.EMPRESA = CT.EMPRESA
                                AND CF.CODIGO_TRIBUTACAO = CT.CODIGO_TRIBUTACAO
                                AND CF.EMPRESA = CO.EMPRESA
                                AND CF.REVENDA = CO.REVENDA
                                AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO
                                AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                                AND ((TT.INATIVO_CONSULTAS IS NULL) OR (TT.INATIVO_CONSULTAS = 'N'))";
            sSql += "ORDER BY CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO";

            // Obter maps the query to one OperacaoRecebimentoVeiculoModel, and the :name
            // placeholders are bound from the anonymous object.
            return DbContext.Obter<OperacaoRecebimentoVeiculoModel>(sSql, new
            {
                empresa,
                revenda,
                tipoTransacao,
                codFiscalOperacao,
                codigoTributacaoOri
            });
        }

        /// <summary>
        /// Returns every TIPO 'E' operation of one EMPRESA/REVENDA, with the same joins, SITUACAO
        /// check and inactive filter as RetornaOperacaoRecebimentoVeiculo, ordered by CFO
        /// description and then CFO code.
        /// </summary>
        public List<OperacaoRecebimentoVeiculoModel> RetornaOperacaoRecebimentoVeiculoLista(
            int empresa,
            int revenda
            )
        {
            string sSql = $@"
                               SELECT TT.UTILIZA_PECAS AS UtilizaPecas,
                               TT.UTILIZA_VEICULOS AS UtilizaVeiculos,
                               TT.UTILIZA_VEICULOS_NOVOS AS UtilizaVeiculosNovos,
                               TT.UTILIZA_VEICULOS_USADOS AS UtilizaVeiculosUsados,
                               TT.UTILIZA_OFICINA AS UtilizaOficina,
                               TT.UTILIZA_DESPESAS AS UtilizaDespesas,
                               TT.UTILIZA_DESCLIVRE AS UtilizaDesclivre,
                               CF.TIPO_TRANSACAO AS TipoTransacao,
                               CF.UF AS Uf,
                               CF.CATEGORIA AS Categoria,
                               CF.CODIGO_TRIBUTACAO AS CodigoTributacao,
                               CF.CODIGO_TRIBUTACAO_ORI AS CodigoTributacaoOri,
                               CF.CODFISCAL_OPERACAO AS CodfiscalOperacao,
                               CF.SITUACAO AS Situacao,
                               CT.OPERACAO_FISCAL AS OperacaoFiscal,
                               CO.DES_CODFISCAL_OPERACAO AS DesCodfiscalOperacao,
                               TT.TIPO AS Tipo,
                               TT.SUBTIPO_TRANSACAO AS SubtipoTransacao,
                               TT.CALCULA_PIS_COFINS AS CalculaPisCofins,
                               TT.DES_TIPO_TRANSACAO AS DesTipoTransacao,
                               TT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins,
                               TT.GERAR_FICHA_INDIVIDUAL AS GerarFichaIndividual,
                               TT.ARMAZENAGEM AS Armazenagem,
                               TT.EXCLUIR_ICMS_BASE_PIS_COFINS AS ExcluirIcmsBasePisCofins
                                FROM FAT_REF_CODIGO_FISCAL CF,
                                     GER_CODIGO_TRIBUTACAO CT,
                                     FAT_CODFISCAL_OPERACAO CO,
                                     FAT_TIPO_TRANSACAO TT
                                WHERE CF.EMPRESA = :empresa AND CF.REVENDA = :revenda AND CF.SITUACAO IS NOT NULL
                                AND TT.TIPO = 'E'
                                AND CF.EMPRESA = CT.EMPRESA
                                AND CF.CODIGO_TRIBUTACAO = CT.CODIGO_TRIBUTACAO
                                AND CF.EMPRESA = CO.EMPRESA
                                AND CF.REVENDA = CO.REVENDA
                                AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO
                                AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO
                                AND ((TT.INATIVO_CONSULTAS IS NULL) OR (TT.INATIVO_CONSULTAS = 'N'))";
            sSql += " ORDER BY CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO";
            return DbContext.ObterLista<OperacaoRecebimentoVeiculoModel>(sSql, new
            {
                empresa,
                revenda
            });
        }

        /// <summary>
        /// Builds a single-choice selection list of the entry operations from
        /// RetornaOperacaoRecebimentoVeiculoLista. Each row shows six columns, while the key string
        /// declares eight ';'-separated fields in the order RetornaCamposSelRegistroOperacao reads
        /// them.
        /// </summary>
        public SelRegistroListaFixa<ResultSelregistroOperacaoRecebimentoVeiculo> SelregistroOperacaoRecebimentoVeiculo(
            SelregistroOperacaoRecebimentoVeiculo pFiltro)
        {
            var dataSet = new List<ResultSelregistroOperacaoRecebimentoVeiculo>();

            // Holds the negation of UtilizaNovaRefCTCFOP, so it is true when the new reference
            // mode is off.
            var VerificaNovaRefCFOP = !FuncoesGerais.UtilizaNovaRefCTCFOP();

            var retorno = new List<OperacaoRecebimentoVeiculoModel>();

            retorno = RetornaOperacaoRecebimentoVeiculoLista(pFiltro.Empresa, pFiltro.Revenda);

            if (retorno != null)
            {
                foreach (var oQuery in retorno)
                {
                    // With the new mode off, the displayed Tributação comes from
                    // CodigoTributacaoOri; with it on, it comes from CodigoTributacao.
                    if (VerificaNovaRefCFOP)
                    {
                        oQuery.Transacao = oQuery.CodigoTributacaoOri;
                    }
                    else
                    {
                        oQuery.Transacao = oQuery.CodigoTributacao;
                    }

                    // Only rows whose Tipo is 'E' are turned into selection records. Any other row
                    // is dropped after its Transacao has been set.
                    if (oQuery.Tipo == 'E')
                    {
                        var registro = new ResultSelregistroOperacaoRecebimentoVeiculo()
                        {
                            CodigoCfo = oQuery.CodfiscalOperacao,
                            Transacao = oQuery.TipoTransacao,
                            DesTransacao = oQuery.DesTipoTransacao,
                            Uf = oQuery.Uf,
                            Tributacao = oQuery.Transacao,
                            DescricaoCfo = oQuery.DesCodfiscalOperacao,
                            TipoTransacao = oQuery.TipoTransacao,
                            SubtipoTransacao = oQuery.SubtipoTransacao
                        };

                        dataSet.Add(registro);
                    }
                }
            }

            // fCampoChave names eight fields but Colunas shows only the first six, so
            // TipoTransacao and SubtipoTransacao are carried in the key without being displayed.
            var result = new SelRegistroListaFixa<ResultSelregistroOperacaoRecebimentoVeiculo>()
            {
                fMultiplaEscolha = false,
                fCampoChave = "Transação;Descrição Transação;UF;Código CFO;Descrição CFO;Tributação;TipoTransacao;SubtipoTransacao",
                Colunas = new string[] { "Transação", "Descrição Transação", "UF", "Código CFO", "Descrição CFO", "Tributação" },
                fSeparadorCampo = ";",
                fCampoDescricao = "Descrição CFO",
            };

            // These property names of ResultSelregistroOperacaoRecebimentoVeiculo are listed in
            // the same order as the six Colunas headings, one name per column.
            var campos = new List<string> { "Transacao", "DesTransacao", "Uf", "CodigoCfo", "DescricaoCfo", "Tributacao" };
            return result.SelRegistroDadosMocados(dataSet, campos, result);
        }

        /// <summary>
        /// Splits a ';'-joined selection value back into named fields. Index 0 to 7 follow the
        /// fCampoChave order in SelregistroOperacaoRecebimentoVeiculo. A value with fewer than
        /// eight parts throws IndexOutOfRangeException, and a null Dados throws on Split.
        /// </summary>
        public RetornaRegistrosSeparadosRecebimentoVeiculos RetornaCamposSelRegistroOperacao(
            RetornaCamposSelRegistroOperacaoRequest request)
        {
            var lCampos = request.Dados.Split(';');

            return new RetornaRegistrosSeparadosRecebimentoVeiculos()
            {
                TransacaoOperacao = lCampos[0],
                DesTransacaoOperacao = lCampos[1],
                UfOperacao = lCampos[2],
                CodigoCfoOperacao = lCampos[3],
                DescricaoCfoOperacao = lCampos[4],
                TributacaoOperacao = lCampos[5],
                TipoTransacao = lCampos[6],
                SubtipoTransacao = lCampos[7]
            };
        }
    }
}
