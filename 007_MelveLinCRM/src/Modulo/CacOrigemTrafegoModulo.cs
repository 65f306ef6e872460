using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Model;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Nome Classe: CacOrigemTrafegoModulo
    /// Descrição  : Classe que manipula informações sobre CAC_ORIGEM_TRAFEGO
    /// </summary>

    public class CacOrigemTrafegoModulo : BaseModulo
    {
        public CacOrigemTrafegoModulo() : this(null) { }

        public CacOrigemTrafegoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public List<OrigemTrafegoModel> ObterListaCacOrigemTrafego(int empresa, IDbTransaction transaction = null)
        {
            var strSqlCommand = $@"SELECT 
						EMPRESA Empresa,
						ORIGEM_TRAFEGO OrigemTrafego,
						DES_ORIGEM_TRAFEGO DesOrigemTrafego,
						CODIGO_H3S CodigoH3s,
						CODIGO_MYHONDA CodigoMyhonda,
						NUMERO_ENTRADA_CHAMADA NumeroEntradaChamada,
						INATIVO_CONSULTAS InativoConsultas,
						ATIVO_PASSIVO AtivoPassivo,
						TIPO_MIDIA TipoMidia,
						SUFIXO_MIDIA SufixoMidia,
						DTA_INICIAL DtaInicial,
						DTA_FINAL DtaFinal
					FROM CAC_ORIGEM_TRAFEGO
						 WHERE EMPRESA = :empresa 
                    ORDER BY ORIGEM_TRAFEGO ";

            // Returns every origin of the company, active or not, ordered by code.
            return DbContext.ObterLista<OrigemTrafegoModel>(strSqlCommand, new { empresa }, transaction, true);
        }

        /// <summary>
        /// Método para obter o registro de CAC_ORIGEM_TRAFEGO
        /// </summary>
        /// <param name="identificadorRegistro">
        /// Parâmetro igual a model CacOrigemTrafegoBaseModel, onde contém as colunas do índice chave
        /// da tabela CAC_ORIGEM_TRAFEGO, sendo os campos/colunas:
        /// {  Empresa,  OrigemTrafego }
        /// </param>
        /// <returns>
        /// Retorna CacOrigemTrafegoModel.cs populado com os dados do banco
        /// </returns>
        public OrigemTrafegoModel ObterRegistroCacOrigemTrafego(CacOrigemTrafegoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var strSqlCommand = $@"SELECT 
						EMPRESA Empresa,
						ORIGEM_TRAFEGO OrigemTrafego,
						DES_ORIGEM_TRAFEGO DesOrigemTrafego,
						CODIGO_H3S CodigoH3s,
						CODIGO_MYHONDA CodigoMyhonda,
						NUMERO_ENTRADA_CHAMADA NumeroEntradaChamada,
						INATIVO_CONSULTAS InativoConsultas,
						ATIVO_PASSIVO AtivoPassivo,
						TIPO_MIDIA TipoMidia,
						SUFIXO_MIDIA SufixoMidia,
						DTA_INICIAL DtaInicial,
						DTA_FINAL DtaFinal
					FROM CAC_ORIGEM_TRAFEGO 
					WHERE 
						EMPRESA = :Empresa
					AND ORIGEM_TRAFEGO = :OrigemTrafego";

            return DbContext.Obter<OrigemTrafegoModel>(strSqlCommand, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Método para criar um registro de CAC_ORIGEM_TRAFEGO
        /// </summary>
        /// <param name="registro">
        /// Parâmetro igual a model CacOrigemTrafegoModel, onde contém as colunas referente a 
        /// tabela CAC_ORIGEM_TRAFEGO
        /// </param>
        /// <param name="transaction"></param>
        /// <returns>
        /// Retorna uma string indicando se o registro foi gravado ou não com sucesso
        /// </returns>
        public string CriaRegistroCacOrigemTrafego(OrigemTrafegoModel registro, IDbTransaction transaction = null)
        {
            var strSqlCommand = $@"INSERT INTO CAC_ORIGEM_TRAFEGO (
					EMPRESA,
					ORIGEM_TRAFEGO,
					DES_ORIGEM_TRAFEGO,
					CODIGO_H3S,
					CODIGO_MYHONDA,
					NUMERO_ENTRADA_CHAMADA,
					INATIVO_CONSULTAS,
					ATIVO_PASSIVO,
					TIPO_MIDIA,
					SUFIXO_MIDIA,
					DTA_INICIAL,
					DTA_FINAL)
					VALUES (
					:Empresa,
					:OrigemTrafego,
					:DesOrigemTrafego,
					:CodigoH3s,
					:CodigoMyhonda,
					:NumeroEntradaChamada,
					:InativoConsultas,
					:AtivoPassivo,
					:TipoMidia,
					:SufixoMidia,
					:DtaInicial,
					:DtaFinal)";

            // Returns a message rather than throwing when no row is written. Callers must check
            // the text to tell the two outcomes apart.
            if (DbContext.Execute(strSqlCommand, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Método para alterar um registro de CAC_ORIGEM_TRAFEGO
        /// </summary>
        /// <param name="registro">
        /// Parâmetro igual a model CacOrigemTrafegoModel, onde contém as colunas referente a 
        /// tabela CAC_ORIGEM_TRAFEGO
        /// </param>
        /// <param name="identificadorRegistro">
        /// Parâmetro igual a model CacOrigemTrafegoBaseModel, onde contém as colunas do índice chave
        /// da tabela CAC_ORIGEM_TRAFEGO, sendo os campos/colunas:
        /// {  Empresa,  OrigemTrafego }
        /// </param>
        /// <param name="transaction"></param>
        /// <returns>
        /// Retorna uma string indicando se o registro foi alterado ou não com sucesso
        /// </returns>
        public string AlteraRegistroCacOrigemTrafego(OrigemTrafegoModel registro, CacOrigemTrafegoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key columns can be changed as well. The row is located by the Original* values,
            // which CacOrigemTrafegoUpdateModel carries from identificadorRegistro.
            var strSqlCommand = $@"UPDATE CAC_ORIGEM_TRAFEGO SET 
						EMPRESA = :Empresa,
						ORIGEM_TRAFEGO = :OrigemTrafego,
						DES_ORIGEM_TRAFEGO = :DesOrigemTrafego,
						CODIGO_H3S = :CodigoH3s,
						CODIGO_MYHONDA = :CodigoMyhonda,
						NUMERO_ENTRADA_CHAMADA = :NumeroEntradaChamada,
						INATIVO_CONSULTAS = :InativoConsultas,
						ATIVO_PASSIVO = :AtivoPassivo,
						TIPO_MIDIA = :TipoMidia,
						SUFIXO_MIDIA = :SufixoMidia,
						DTA_INICIAL = :DtaInicial,
						DTA_FINAL = :DtaFinal
					WHERE
						EMPRESA = :OriginalEmpresa
					AND ORIGEM_TRAFEGO = :OriginalOrigemTrafego";

            try
            {
                if (DbContext.Execute(strSqlCommand, new CacOrigemTrafegoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any database error is rethrown as BeltaroException with code 412. The message
                // appends the full text of the original exception.
                throw new BeltaroException
                (
                    "Erro ao atualizar registro na tabela 'CAC_ORIGEM_TRAFEGO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),
                    "", null, 412
                );
            }
        }

        /// <summary>
        /// Método para excluir um registro de CAC_ORIGEM_TRAFEGO
        /// </summary>
        /// <param name="Empresa">
        /// Valor retirado da tabela CAC_ORIGEM_TRAFEGO referente a coluna Empresa
        /// </param>
        /// <param name="OrigemTrafego">
        /// Valor retirado da tabela CAC_ORIGEM_TRAFEGO referente a coluna OrigemTrafego
        /// </param>
        /// <param name="transaction"></param>
        /// <returns>
        /// Retorna uma string indicando se o registro foi excluído ou não com sucesso
        /// </returns>
        public string ExcluiRegistroCacOrigemTrafego(int empresa, int origemTrafego, IDbTransaction transaction = null)
        {
            var strSqlCommand = $@"DELETE FROM CAC_ORIGEM_TRAFEGO WHERE EMPRESA = :Empresa
					AND ORIGEM_TRAFEGO = :OrigemTrafego";

            try
            {
                var linhasAfetadas = DbContext.Execute(strSqlCommand, new OrigemTrafegoModel
                {
                    Empresa = empresa,
                    OrigemTrafego = origemTrafego,
                }, transaction);

                // The message includes the count of deleted rows. Zero rows is not an error.
                if (linhasAfetadas > 0)
                    return linhasAfetadas + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException(
                    "Erro ao excluir registro na tabela 'CAC_ORIGEM_TRAFEGO'." + e.ToString(),
                    null, 412
                );
            }
        }

        #region Select

        /// <summary>
        /// Carrega o componente de origem de trafego
        /// </summary>
        /// <param name="empresa">Codigo da empresa atual</param>
        /// <param name="SelrozoVendas">Se Selrozo gestão de vendas</param>
        /// <param name="IncluiSelecione">Se inclui seleciona na lista</param>
        /// <param name="FormaContato"> Codigo da forma de contato</param>
        /// <param name="ObrigaTipoMidia">Se obriga o tipo de midia</param>
        /// <param name="ConsideraLeadsEntrada">Se considara leads de entrada</param>
        /// <param name="OrigemTrafego">Codigo da origem trafego</param>
        /// <returns>Lista de origem de trafego</returns>
        public List<CacOrigemTrafegoModel> SelecionarOrigemTrafego(int empresa, bool SelrozoVendas = true,
                                                                   bool IncluiSelecione = true, int FormaContato = -1,
                                                                   bool ObrigaTipoMidia = false, bool ConsideraLeadsEntrada = false,
                                                                   int OrigemTrafego = 0, bool Prospeccao = false)
        {
            //pega o select original
            var strOriginal =
                    " Select COT.EMPRESA as empresa, " +
                    "            COT.ORIGEM_TRAFEGO as origemTrafego, " +
                    "            COT.DES_ORIGEM_TRAFEGO as desOrigemTrafego, " +
                    "            COT.TIPO_MIDIA as tipo_midia " +
                    "     from CAC_ORIGEM_TRAFEGO COT ";

            //se informar a forma de contato
            if (FormaContato > -1)
            {
                if (SelrozoVendas)
                {
                    // For Selrozo sales, the contact form "MÍDIA SOCIAL" pairs only with media type
                    // DL, and every other contact form excludes DL. Origins must also share the
                    // contact form's active/passive flag.
                    strOriginal +=
                        $" inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = COT.EMPRESA" +
                        $"                                   and CFC.FORMA_CONTATO = {FormaContato}" +
                        $"                                   and CFC.ATIVO_PASSIVO = COT.ATIVO_PASSIVO" +
                        $"                                   and ((CFC.DES_FORMA_CONTATO = 'MÍDIA SOCIAL' and COT.TIPO_MIDIA = 'DL')" +
                        $"                                     or (CFC.DES_FORMA_CONTATO != 'MÍDIA SOCIAL' and COT.TIPO_MIDIA != 'DL')))";
                }
                else
                {
                    strOriginal +=
                        $" inner join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = COT.EMPRESA" +
                        $"                                   and CFC.FORMA_CONTATO = {FormaContato}" +
                        $"                                   and CFC.ATIVO_PASSIVO = COT.ATIVO_PASSIVO)";
                }
            }

            //pega o where original setando apenas com a empresa
            strOriginal = strOriginal + " where COT.EMPRESA = " + empresa;

            //obrigar o tipo de mídia na busca
            if (SelrozoVendas | ObrigaTipoMidia)
            {
                strOriginal = strOriginal + " and COT.TIPO_MIDIA is not null ";
            }

            strOriginal = strOriginal + " and (COT.INATIVO_CONSULTAS is null or COT.INATIVO_CONSULTAS = 'N')";

            string TiposDeMidiaLeadsEntrada = "'MT'," + "'LD'";
            string TiposDeMidiaProspeccao = "'PR'";

            // Lead-entry media types (MT, LD) are hidden unless one of them is the origin passed
            // in OrigemTrafego. This way a record already set to such an origin still finds it in
            // the list.
            if (!ConsideraLeadsEntrada)
            {
                strOriginal += $" and (COT.TIPO_MIDIA not in({ TiposDeMidiaLeadsEntrada })" +
                    $" or (COT.TIPO_MIDIA in({ TiposDeMidiaLeadsEntrada }) " +
                    $" and COT.ORIGEM_TRAFEGO = {OrigemTrafego})) ";
            }

            // In prospecting mode only the single given origin is returned. Otherwise prospecting
            // media (PR) appear only when their suffix is '+'.
            if (Prospeccao)
            {
                strOriginal += $" AND COT.ORIGEM_TRAFEGO = {OrigemTrafego} ";
            }
            else
            {
                // SUFIXO_MIDIA is unqualified here. It resolves to COT because CAC_FORMA_CONTATO
                // is only joined when a contact form is given.
                strOriginal += $" AND (COT.TIPO_MIDIA not in ({ TiposDeMidiaProspeccao}) " +
                               $" or (COT.TIPO_MIDIA in ({ TiposDeMidiaProspeccao}) and SUFIXO_MIDIA = '+')) ";
            }

            strOriginal = strOriginal + " order by COT.DES_ORIGEM_TRAFEGO ";

            var retorno = new List<CacOrigemTrafegoModel>();

            // Selrozo sales with no contact form chosen returns only a -1 placeholder and never
            // runs the query. The SELECIONE entry is not added in this case, even when
            // IncluiSelecione is true.
            if (SelrozoVendas && FormaContato == -1)
            {
                retorno.Add(new CacOrigemTrafegoModel()
                {
                    empresa = empresa,
                    origemTrafego = -1,
                    desOrigemTrafego = "SELECIONE A FORMA DE CONTATO"
                });

                return retorno;
            }

            // The -1 code marks the placeholder entry. Callers must not treat it as a real origin.
            if (IncluiSelecione)
            {
                retorno.Add(new CacOrigemTrafegoModel()
                {
                    empresa = empresa,
                    origemTrafego = -1,
                    desOrigemTrafego = "SELECIONE"
                });
            }

            retorno.AddRange(Conexao.GetInstance().ObterLista<CacOrigemTrafegoModel>(strOriginal));

            return retorno;
        }

        /// <summary>
        /// Obtém OrigemTrafego de Import
        /// </summary>
        /// <param name="Empresa">Código da empresa</param>
        /// <param name="DescricaoOrigemTrafego">Descrição da Origem Trafego</param>
        public int ObterOrigemTrafego(int Empresa, string DescricaoOrigemTrafego)
        {
            string TipoMidia;
            string SufixoMidia;
            string AtivoPassivo = "P";
            if (DescricaoOrigemTrafego == "IS" || DescricaoOrigemTrafego == "SITE SELROZO OFERTAS")
            {
                TipoMidia = "IS";
                SufixoMidia = "1";
            }
            else if (DescricaoOrigemTrafego.StartsWith("LD", StringComparison.Ordinal) || DescricaoOrigemTrafego.StartsWith("MT", StringComparison.Ordinal))
            {
                if (DescricaoOrigemTrafego.Match("-", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                {
                    // With a dash, the text before the first dash carries the media code and the
                    // text after it becomes the description. For example, "LD05-FACEBOOK" gives
                    // type LD, suffix "05" and description "FACEBOOK". "LD5-X" gives LD and "5".
                    // "LD-X" gives LD and "1".
                    var strSplit = DescricaoOrigemTrafego.Split("-");
                    // The length is measured on the trimmed part, but the type and suffix are cut
                    // from the start of the untrimmed description. Leading spaces would therefore
                    // shift the cut.
                    if (strSplit[0].Trim().Length >= 4)
                    {
                        TipoMidia = DescricaoOrigemTrafego.Substring(0, 2);
                        SufixoMidia = DescricaoOrigemTrafego.Substring(2, 2);
                    }
                    else if (strSplit[0].Trim().Length > 0)
                    {
                        if (strSplit[0].Trim().Length > 2)
                        {
                            TipoMidia = DescricaoOrigemTrafego.Substring(0, 2);
                            SufixoMidia = DescricaoOrigemTrafego.Substring(2, 1);
                        }
                        else
                        {
                            TipoMidia = strSplit[0].Trim();
                            SufixoMidia = "1";
                        }
                    }
                    else if (DescricaoOrigemTrafego.Substring(0, 2) == "LD")
                    {
                        TipoMidia = "LD";
                        SufixoMidia = "1";
                    }
                    else
                    {
                        TipoMidia = "MT";
                        SufixoMidia = "1";
                    }

                    // Only the segment between the first and second dash is kept as the
                    // description. Any further dash-separated text is dropped.
                    DescricaoOrigemTrafego = strSplit[1].Trim();
                }
                else
                {
                    // Without a dash, a three-character description takes its third character as
                    // suffix and a two-character one takes "1". For example, "MT07" gives type MT
                    // and suffix "07", and the whole "MT07" stays as the description.
                    TipoMidia = DescricaoOrigemTrafego.Substring(0, 2);
                    SufixoMidia = DescricaoOrigemTrafego.Length > 2 ? DescricaoOrigemTrafego.Substring(2, Math.Min(2, DescricaoOrigemTrafego.Length - 2)) : "1";
                }
            }
            else
            {
                // Any other text is stored under type IM, suffix "1", with the full text as the
                // description. This overload always marks the origin passive ("P").
                TipoMidia = "IM";
                SufixoMidia = "1";
            }

            return ProcessaOrigemTrafego(Empresa, TipoMidia, SufixoMidia, DescricaoOrigemTrafego, AtivoPassivo);
        }

        /// <summary>
        /// Obtém OrigemTrafego de Import
        /// </summary>
        /// <param name="Empresa">Código da empresa</param>
        /// <param name="AttractingMedia">Mídia de ataração</param>
        /// <param name="DescricaoOrigemTrafego">Descrição da Origem Trafego</param>
        public int ObterOrigemTrafego(int Empresa, string AttractingMedia, string DescricaoOrigemTrafego)
        {
            var TipoMidia = "";
            var SufixoMidia = "";
            // Origins resolved through this overload are always marked active ("A"), unlike the
            // single-description overload.
            var AtivoPassivo = "A";

            //se tem 4 ou + caracteres obrigatóriamente o formato será O tipo de midia possui sempre 2 posições e
            //o sufixo possui 2 posições ou caso seja 1 o sufixo 3 posições
            if (AttractingMedia.Trim().Length >= 4)
            {
                // The length test uses the trimmed value but the cut uses the raw one, so leading
                // spaces shift the type and suffix.
                TipoMidia = AttractingMedia.Substring(0, 2);
                SufixoMidia = AttractingMedia.Substring(2, 2);
            }
            else if (AttractingMedia.Trim().Length > 0)
            {
                if (AttractingMedia.Trim().Length > 2)
                {
                    TipoMidia = AttractingMedia.Substring(0, 2);
                    SufixoMidia = AttractingMedia.Substring(2, 1);
                }
                else
                {
                    TipoMidia = AttractingMedia.Trim();
                    SufixoMidia = "1";
                }
            }

            return ProcessaOrigemTrafego(Empresa, TipoMidia, SufixoMidia, DescricaoOrigemTrafego, AtivoPassivo);
        }

        private int ProcessaOrigemTrafego(int Empresa, string TipoMidia, string SufixoMidia,
                                          string DescricaoOrigemTrafego, string AtivoPassivo)
        {
            // The description is cut to 30 characters before both the lookup and the insert, so an
            // origin created from a longer text is found again on the next import of that same
            // text. For example, a 40-character description is stored and searched as its first 30
            // characters.
            if (DescricaoOrigemTrafego.Length > 30)
            {
                DescricaoOrigemTrafego = DescricaoOrigemTrafego.Substring(0, 30);
            }

            //recupera origem de trafego
            var OrigemTrafegoBeltaro = ObterOrigemTrafego(Empresa, TipoMidia, SufixoMidia, DescricaoOrigemTrafego);

            //verifica se a origem de trafego não existe, se não, insere
            if (OrigemTrafegoBeltaro == 0)
            {
                OrigemTrafegoBeltaro = ObterProximoOrigemTrafego(Empresa);

                // When the company has no rows, MIN over nothing gives no value. Any result of
                // zero or less is taken as "first origin" and becomes code 1.
                if (OrigemTrafegoBeltaro <= 0)
                {
                    OrigemTrafegoBeltaro = 1;
                }

                PostCacOrigemTrafego(Empresa, OrigemTrafegoBeltaro, DescricaoOrigemTrafego, TipoMidia, SufixoMidia, AtivoPassivo);
            }

            return OrigemTrafegoBeltaro;
        }

        private static string EscapaTexto(string valor)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal. Null stays
            // null and is written as an empty literal.
            return valor?.Replace("'", "''");
        }

        public int ObterOrigemTrafego(int Empresa, string TipoMidia, string SufixoMidia, string DescricaoOrigemTrafego)
        {
            // The description is compared in upper case because PostCacOrigemTrafego stores it in
            // upper case. TipoMidia and SufixoMidia are compared exactly as given. All three,
            // together with the company, identify an imported origin.
            var strSql = $"SELECT ORIGEM_TRAFEGO FROM CAC_ORIGEM_TRAFEGO WHERE EMPRESA = {Empresa} AND TIPO_MIDIA = '{EscapaTexto(TipoMidia)}' AND SUFIXO_MIDIA = '{EscapaTexto(SufixoMidia)}' AND DES_ORIGEM_TRAFEGO = '{EscapaTexto(DescricaoOrigemTrafego.ToUpper())}'";

            return Conexao.GetInstance().GetScalar<int>(strSql);
        }

        public int ObterProximoOrigemTrafego(int Empresa)
        {
            // Finds the lowest code whose successor is free and returns that code plus one. For
            // codes 1, 2, 3, 5 it returns 4, because 3 is the lowest code with no successor. With
            // codes 1, 2, 3 it returns 4. Gaps below the lowest code are never filled: for codes
            // 4, 5 it returns 6.
            var strSQL = $@"SELECT (MIN(FC1.ORIGEM_TRAFEGO) + 1) PROXIMO_NUMERO
                           FROM CAC_ORIGEM_TRAFEGO FC1 
                          WHERE FC1.EMPRESA = {Empresa} 
                            AND (SELECT COUNT(*) 
                                   FROM CAC_ORIGEM_TRAFEGO FC2 
                                  WHERE FC2.EMPRESA = {Empresa}
                                    AND FC2.ORIGEM_TRAFEGO = (FC1.ORIGEM_TRAFEGO + 1)) = 0 ";

            return Conexao.GetInstance().GetScalar<int>(strSQL);
        }

        public void PostCacOrigemTrafego(int Empresa, int OrigemTrafego, string DescricaoOrigemTrafego, string TipoMidia, string SufixoMidia, string AtivoPassivo)
        {
            // New imported origins are always written with INATIVO_CONSULTAS = 'N', so they appear
            // in the lookup lists that hide inactive entries. Columns not listed here are left to
            // the table defaults.
            var strSql = $@"INSERT INTO CAC_ORIGEM_TRAFEGO (EMPRESA, ORIGEM_TRAFEGO, DES_ORIGEM_TRAFEGO, INATIVO_CONSULTAS, TIPO_MIDIA, SUFIXO_MIDIA, ATIVO_PASSIVO) 
                                                    VALUES ({Empresa}, {OrigemTrafego}, '{EscapaTexto(DescricaoOrigemTrafego.ToUpper())}', 'N', '{EscapaTexto(TipoMidia)}', '{EscapaTexto(SufixoMidia)}', '{EscapaTexto(AtivoPassivo)}') ";

            Conexao.GetInstance().ManipulasiData(strSql);
        }

        public string ObterTipoMidia(int Empresa, int OrigemTrafego)
        {
            // The query looks up a single origin by company and code and returns only its media
            // type.
            var strSQL = $"SELECT TIPO_MIDIA FROM CAC_ORIGEM_TRAFEGO WHERE ORIGEM_TRAFEGO = {OrigemTrafego} AND EMPRESA = {Empresa}";
            return Conexao.GetInstance().GetScalar<string>(strSQL);
        }
        #endregion

        #region Componentes
        /// <summary>
        /// Seleciona Origem de Tráfego Paginado
        /// </summary>
        /// <param name="request">Filtros da consulta</param>
        /// <returns></returns>
        public static SQLPaginacaoResultado<CacOrigemTrafegoFiltroModel> SelRegistroOrigemTrafegoPaginado(SQLPaginacaoRequest<CacOrigemTrafegoFiltroModel, CacOrigemTrafegoDadosAdicionaisModel> request)
        {
            // In SQL, <> 'S' is not true for a null INATIVO_CONSULTAS, so rows with null are left
            // out here. SelRegistroOrigemTrafego uses COALESCE and keeps them.
            string strSQL = @"select ORIGEM_TRAFEGO as Codigo, 
                                             DES_ORIGEM_TRAFEGO as Descricao 
                                        from CAC_ORIGEM_TRAFEGO
                                             where EMPRESA = :Empresa
                                             and INATIVO_CONSULTAS <> 'S'";

            return new SQLPaginacao().SQLPaginationExecute<CacOrigemTrafegoFiltroModel, CacOrigemTrafegoDadosAdicionaisModel, CacOrigemTrafegoFiltroModel>(request, strSQL, true, "ORIGEM_TRAFEGO", false, null);
        }
        /// <summary>
        /// Seleciona Origem de Tráfego da Empresa
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="multiplaEscolha"></param>
        /// <param name="colunaOrderBy"></param>
        /// <param name="campoChave"></param>
        /// <returns></returns>
        public static SelRegistro SelRegistroOrigemTrafego(SelRegistroOrigemTrafegoRequest pFiltro, bool multiplaEscolha = true, string colunaOrderBy = "ORIGEM_TRAFEGO"
                                                            , string campoChave = "Código;Descrição")
        {
            SelRegistro pRegistro = new SelRegistro();
            //se o campo chave for string não precisará da casa
            pRegistro.fChaveTipoString = false;
            //define o campo chave do registro que será retornado
            pRegistro.fCampoChave = campoChave;
            //define o separador de campos
            pRegistro.fSeparadorCampo = ".";
            //define o separador de registro retornado
            pRegistro.fSeparadorRegistro = ", ";
            //commando de seleção do registro
            pRegistro.fCommandText =
                $" select ORIGEM_TRAFEGO, DES_ORIGEM_TRAFEGO" +
                $"                                        from CAC_ORIGEM_TRAFEGO" +
                $"                                             where EMPRESA = {pFiltro.Empresa}" +
                $"                                        and COALESCE(INATIVO_CONSULTAS, 'N') <> 'S' order by  {ValidaOrdenacaoOrigemTrafego(colunaOrderBy)}";
            //colunas declaradas no select que será apresentado no grid
            pRegistro.Colunas = new string[] { "Código", "Descrição" };
            //índice da coluna a ser incrementada quando o carregar registro fizer a junção com outro campo (para campo chave com 1 somente colocar 0 aqui e no campo fCampoChave)
            pRegistro.fIndice = 0;
            //se vai trazer multiplas escolhas ou uma escolha somente
            pRegistro.fMultiplaEscolha = multiplaEscolha;
            //informa a lista de campos retornado no campo selecionados para já trazer alguns registros marcados
            pRegistro.fSelecionados = pFiltro.Selecionados;

            //executa a escolhe registro
            if (!campoChave.Contains("Descrição"))
                pRegistro.fCampoDescricao = "Descrição";

            pRegistro.execute();

            return pRegistro;
        }

        /// <summary>
        /// The ORDER BY text is checked against a fixed list before it is placed into the SQL. Each
        /// comma-separated term must be one of the two column names or a position 1 or 2,
        /// optionally followed by ASC or DESC. For example, "DES_ORIGEM_TRAFEGO desc, 1" passes and
        /// "ROWID" throws.
        /// </summary>
        private static string ValidaOrdenacaoOrigemTrafego(string colunaOrderBy)
        {
            var colunas = new[] { "ORIGEM_TRAFEGO", "DES_ORIGEM_TRAFEGO", "1", "2" };

            if (string.IsNullOrWhiteSpace(colunaOrderBy))
                throw new ArgumentException("Coluna de ordenação não informada.", nameof(colunaOrderBy));

            foreach (var termo in colunaOrderBy.Split(','))
            {
                var partes = termo.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var valido = partes.Length >= 1 && partes.Length <= 2
                             && colunas.Contains(partes[0].ToUpperInvariant())
                             && (partes.Length == 1 || partes[1].ToUpperInvariant() == "ASC" || partes[1].ToUpperInvariant() == "DESC");

                if (!valido)
                    throw new ArgumentException("Coluna de ordenação inválida.", nameof(colunaOrderBy));
            }

            // The value is returned exactly as given, including its original case and spacing.
            // Only the check is done in upper case.
            return colunaOrderBy;
        }

        public int ObterOrigemTrafegoMyLorneren(int codigoMyLorneren)
        {
            // The match is on CODIGO_MYHONDA alone, without a company filter.
            return Conexao.GetInstance().GetScalar<int>($"SELECT ORIGEM_TRAFEGO FROM CAC_ORIGEM_TRAFEGO WHERE CODIGO_MYHONDA = {codigoMyLorneren}");
        }

        /// <summary>
        /// Lista Origens de tráfego
        /// </summary>
        /// <param name="empresa">Empresa</param>
        public List<OrigemTrafegoResponse> RetornaListaOrigemTrafego(int empresa)
        {
            var sql = "";
            sql = @"select ORIGEM_TRAFEGO as OrigemTrafego, DES_ORIGEM_TRAFEGO as DesOrigemTrafego
                    from CAC_ORIGEM_TRAFEGO
                    where EMPRESA = :empresa
                    and INATIVO_CONSULTAS <> 'S'
                    order by DES_ORIGEM_TRAFEGO ";

            return DbContext.ObterLista<OrigemTrafegoResponse>(sql, new { Empresa = empresa });
        }
        /// <summary>
        /// Lista Origens de tráfego por Vendedor Usuário
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="departamento">Departamento</param>
        public List<OrigemTrafegoResponse> RetornaListaOrigemTrafego(int empresa, int revenda, int departamento)
        {
            var sql = "";
            // An origin is listed when it is linked to this department in this resale. It is also
            // listed when it has no department link at all, in any resale. An origin linked only
            // to other departments or resales is hidden.
            sql = @" SELECT COT.ORIGEM_TRAFEGO as OrigemTrafego,
                                    COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego
                               FROM CAC_ORIGEM_TRAFEGO COT
                              WHERE COT.EMPRESA = :empresa
                                AND (EXISTS (SELECT ORIGEM_TRAFEGO
                                               FROM CAC_ORIGEM_TRAFEGO_DEPT OTD
                                              WHERE OTD.EMPRESA = COT.EMPRESA
                                                AND OTD.REVENDA = :revenda
                                                AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO
                                                AND OTD.DEPARTAMENTO = :departamento
                                            )
                                     OR NOT EXISTS (SELECT ORIGEM_TRAFEGO 
                                                      FROM CAC_ORIGEM_TRAFEGO_DEPT OTD
                                                     WHERE OTD.EMPRESA = COT.EMPRESA 
                                                       AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO
                                                   )
                                    )
                               AND COT.INATIVO_CONSULTAS <> 'S' ";

            return DbContext.ObterLista<OrigemTrafegoResponse>(sql, new { Empresa = empresa, Revenda = revenda, Departamento = departamento });
        }

        /// <summary>
        /// Busca Origem de Tráfego
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        public SelRegistro SelRegistroOrigemTrafego(int empresa, int revenda, int usuario)
        {
            // The user is resolved to a salesperson, and that salesperson's department filters the
            // origins. Unlike the other department lists, this query does not exclude
            // INATIVO_CONSULTAS = 'S'.
            int vendedor = new FatVendedorModulo().VendedorUsuario(empresa, revenda, usuario);
            int departamento = new FatVendedorModulo().ObterDepartamentoVendedor(empresa, revenda, vendedor);

            SelRegistro pRegistro = new SelRegistro();
            //se o campo chave for string não precisará da casa
            pRegistro.fChaveTipoString = false;
            //define o campo chave do registro que será retornado
            pRegistro.fCampoChave = "Código";
            //define o campo descrição do registro que será retornado
            pRegistro.fCampoDescricao = "Descrição";
            //define o separador de campos
            pRegistro.fSeparadorCampo = ".";
            //define o separador de registro retornado
            pRegistro.fSeparadorRegistro = ", ";
            //commando de seleção do registro
            pRegistro.fCommandText =
                $" SELECT COT.ORIGEM_TRAFEGO as OrigemTrafego,\n" +
                $"                                    COT.DES_ORIGEM_TRAFEGO as DesOrigemTrafego\n" +
                $"                               FROM CAC_ORIGEM_TRAFEGO COT\n" +
                $"                              WHERE COT.EMPRESA = {empresa}\n" +
                $"                                AND (EXISTS (SELECT ORIGEM_TRAFEGO\n" +
                $"                                               FROM CAC_ORIGEM_TRAFEGO_DEPT OTD\n" +
                $"                                              WHERE OTD.EMPRESA = COT.EMPRESA\n" +
                $"                                                AND OTD.REVENDA = {revenda}\n" +
                $"                                                AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO\n" +
                $"                                                AND OTD.DEPARTAMENTO = {departamento}\n" +
                $"                                            )\n" +
                $"                                     OR NOT EXISTS (SELECT ORIGEM_TRAFEGO \n" +
                $"                                                      FROM CAC_ORIGEM_TRAFEGO_DEPT OTD\n" +
                $"                                                     WHERE OTD.EMPRESA = COT.EMPRESA \n" +
                $"                                                       AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO\n" +
                $"                                                   )\n" +
                $"                                    )";
            //colunas declaradas no select que será apresentado no grid
            pRegistro.Colunas = new string[] { "Código", "Descrição" };
            //índice da coluna a ser incrementada quando o carregar registro fizer a junção com outro campo (para campo chave com 1 somente colocar 0 aqui e no campo fCampoChave)
            pRegistro.fIndice = 0;
            //se vai trazer multiplas escolhas ou uma escolha somente
            pRegistro.fMultiplaEscolha = false;

            //executa a escolhe registro
            pRegistro.execute();

            return pRegistro;
        }

        /// <summary>
        /// Busca Origem de Tráfego
        /// </summary>
        /// <param name="filtro">Empresa, Revenda, Usuario, multiplaEscolha, Selecionados</param>
        public SelRegistro SelRegistroOrigemTrafegoContatosInteresses(SelRegistroOrigemTrafegoRequest filtro)
        {
            SelRegistro pRegistro = new SelRegistro();
            //se o campo chave for string não precisará da casa
            pRegistro.fChaveTipoString = false;
            //define o campo chave do registro que será retornado
            pRegistro.fCampoChave = "Código";
            //define o campo descrição do registro que será retornado
            pRegistro.fCampoDescricao = "Descrição";
            //define o separador de campos
            pRegistro.fSeparadorCampo = ".";
            //define o separador de registro retornado
            pRegistro.fSeparadorRegistro = ",";
            //colunas declaradas no select que será apresentado no grid
            pRegistro.Colunas = new string[] { "Código", "Descrição" };
            //índice da coluna a ser incrementada quando o carregar registro fizer a junção com outro campo (para campo chave com 1 somente colocar 0 aqui e no campo fCampoChave)
            pRegistro.fIndice = 0;
            //se vai trazer multiplas escolhas ou uma escolha somente
            pRegistro.fMultiplaEscolha = filtro.MultiplaEscolha;
            //informa a lista de campos retornado no campo selecionados para já trazer alguns registros marcados
            pRegistro.fSelecionados = filtro.Selecionados;
            //commando de seleção do registro
            pRegistro.fCommandText =
                $" SELECT COT.ORIGEM_TRAFEGO, COT.DES_ORIGEM_TRAFEGO\n" +
                $"                    FROM CAC_ORIGEM_TRAFEGO COT \n" +
                $"                   WHERE COT.EMPRESA =  {filtro.Empresa}\n" +
                $"                     AND (EXISTS (SELECT ORIGEM_TRAFEGO \n" +
                $"                                    FROM CAC_ORIGEM_TRAFEGO_DEPT OTD \n" +
                $"                                   WHERE OTD.EMPRESA = COT.EMPRESA \n" +
                $"                                     AND OTD.REVENDA = \n" +
                                           $"{filtro.Revenda}\n" +
                $"                                     AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO \n" +
                $"                                     AND OTD.DEPARTAMENTO = \n" +
                                           $"{new FatVendedorModulo().ObterDepartamento(filtro.Empresa, filtro.Revenda, filtro.Usuario)})\n" +
                $"                      OR NOT EXISTS (SELECT ORIGEM_TRAFEGO \n" +
                $"                                    FROM CAC_ORIGEM_TRAFEGO_DEPT OTD \n" +
                $"                                   WHERE OTD.EMPRESA = COT.EMPRESA \n" +
                $"                                     AND OTD.ORIGEM_TRAFEGO = COT.ORIGEM_TRAFEGO))\n" +
                $"                     AND COT.INATIVO_CONSULTAS <> 'S' ";

            //executa a escolhe registro
            pRegistro.execute();

            return pRegistro;
        }
        /// <summary>
        /// Busca Origem de Tráfego
        /// </summary>
        /// <param name="filtro">Empresa, Revenda, Usuario, multiplaEscolha, Selecionados</param>
        public SelRegistro SelRegistroCacOrigemTrafego(SelRegistroOrigemTrafegoRequest filtro)
        {
            SelRegistro pRegistro = new SelRegistro();
            //se o campo chave for string não precisará da casa
            pRegistro.fChaveTipoString = false;
            //define o campo chave do registro que será retornado
            pRegistro.fCampoChave = "Código";
            //define o campo descrição do registro que será retornado
            pRegistro.fCampoDescricao = "Descrição";
            //define o separador de campos
            pRegistro.fSeparadorCampo = ".";
            //define o separador de registro retornado
            pRegistro.fSeparadorRegistro = ",";
            //colunas declaradas no select que será apresentado no grid
            pRegistro.Colunas = new string[] { "Código", "Descrição" };
            //índice da coluna a ser incrementada quando o carregar registro fizer a junção com outro campo (para campo chave com 1 somente colocar 0 aqui e no campo fCampoChave)
            pRegistro.fIndice = 0;
            //se vai trazer multiplas escolhas ou uma escolha somente
            pRegistro.fMultiplaEscolha = filtro.MultiplaEscolha;
            //informa a lista de campos retornado no campo selecionados para já trazer alguns registros marcados
            pRegistro.fSelecionados = filtro.Selecionados;
            //commando de seleção do registro
            pRegistro.fCommandText =
                $" Select ORIGEM_TRAFEGO , DES_ORIGEM_TRAFEGO " +
                $" from CAC_ORIGEM_TRAFEGO where EMPRESA = {filtro.Empresa} order by ORIGEM_TRAFEGO";

            //executa a escolhe registro
            pRegistro.execute();

            return pRegistro;
        }
        #endregion componentes
    }
}
