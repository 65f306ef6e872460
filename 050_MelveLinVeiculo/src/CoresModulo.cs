/*
 * Manages the per-empresa color records in VEI_COR: paged and plain listings, insert, update and
 * delete with change logging, per-model paint-type rows in VEI_COR_TIPO_PINTURA, and name-based
 * lookups. Reads mostly go through the DbContext passed to BaseModulo, while most writes go
 * through Conexao.GetInstance(). Put and Delete read the current row first, so the change log gets
 * the values from before the change. The last three methods take an optional transaction so
 * callers can run them inside their own unit of work.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Seguranca;

namespace MelveLin.Veiculo
{
    public class CoresModulo : BaseModulo
    {
        public CoresModulo():this(null){}

        /// <summary>
        /// Used only to write the change-log entries after Post, Put and Delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public CoresModulo(IMelveLinDbContext dbContext) : base(dbContext){}

        /// <summary>
        /// Returns an anonymous object of two UI flags. FiltroMostrarAvaliacoes comes from
        /// integralCarros for the empresa and revenda. inputTipoPinturaModelo is true only when the
        /// revenda's Marca is exactly "MITS" or "SUZU", and the comparison is case-sensitive.
        /// </summary>
        public object ObterInputVisiveis(int Empresa, int Revenda)
        {
            GerRevendaModulo modulo               = new GerRevendaModulo(Empresa, Revenda);
            bool             FiltroMarginal       = modulo.integralCarros(Empresa, Revenda);
            bool             inputTipoPinturaModelo = modulo.Marca == "MITS" || modulo.Marca == "SUZU";

            return new
            {
                FiltroMostrarAvaliacoes  = FiltroMarginal,
                inputTipoPinturaModelo   = inputTipoPinturaModelo
            };
        }

        /// <summary>
        /// The base SELECT has no ORDER BY, so the ordering column "C.cor" is handed to
        /// SQLPaginacao together with the request filters.
        /// </summary>
        public SQLPaginacaoResultado<CoresVeiculoModels> RetornarConsultaCorDoVeiculoPaginado( SQLPaginacaoRequest<FiltroCoresVeiculos, CoresVeiculosDadosAdicionais> request )
        {
            string query = GetSQLCores();
            return new SQLPaginacao().SQLPaginationExecute<FiltroCoresVeiculos , CoresVeiculosDadosAdicionais , CoresVeiculoModels>( request , query , true , "C.cor" );
        }
        
        /// <summary>
        /// The column aliases match the camelCase model properties. The text ends with the :Empresa
        /// filter and a trailing space, so callers can append further clauses such as ORDER BY
        /// directly.
        /// </summary>
        private string GetSQLCores()
        {
            string query;
            query = "select   C.EMPRESA as empresa," +
                    "         C.COR as cor," +
                    "         C.DES_COR as desCor," +
                    "         C.OCULTAR_REGISTRO as ocultarRegistro," +
                    "         C.CODIGO_ESTOQUEVEIC_MMC as codigoEstoqueVeiculoMMC," +
                    "         C.COR_DENATRAN as corDenatran," +
                    "         C.ID_ICARROS as idICarros," +
                    "         C.TIPO_PINTURA as tipoPintura" +
                    "   from VEI_COR C " +
                    "  where C.EMPRESA = :Empresa ";
            return query;
        }

        public CoresVeiculoModels[] GetCores(int empresa)
        {
            string query;
            query  = GetSQLCores();
            query += "  order by C.cor";
            // The anonymous object supplies the :Empresa bind parameter that the shared SELECT
            // expects.
            return DbContext.ObterLista<CoresVeiculoModels>(query, new { Empresa = empresa }).ToArray();
        }

        /// <summary>
        /// Returns a fixed list of 16 entries with two-digit prefixes from 01 to 16. It is built in
        /// code and never reads VEI_COR.
        /// </summary>
        public List<string> ListaCores()
        {
            return new List<string>()
            {
                "01-AMARELO"
                , "02-AZUL"
                , "03-BEGE"
                , "04-BRANCA"
                , "05-CINZA"
                , "06-DOURADA"
                , "07-GRENA"
                , "08-LARANJA"
                , "09-MARROM"
                , "10-PRATA"
                , "11-PRETA"
                , "12-ROSA"
                , "13-ROXA"
                , "14-VERDE"
                , "15-VERMELHA"
                , "16-FANTASIA"
            };
        }

        public void Post(CoresVeiculoModels model)
        {
            // Only :Cor and :DesCor are bound from the model. Empresa and the other columns are
            // rendered into the text by the GeralUtils helpers, so the SQL literals depend on
            // those helpers.
            string query =
              "insert into VEI_COR (EMPRESA, COR, DES_COR, OCULTAR_REGISTRO, CODIGO_ESTOQUEVEIC_MMC, COR_DENATRAN, ID_ICARROS, TIPO_PINTURA) " +
              "values(" + model.Empresa.ToString() +
                     ",:Cor," +
                     ":DesCor," +
                     GeralUtils.CharToString(model.OcultarRegistro) + "," +
                     GeralUtils.CharToString(model.CodigoEstoqueVeiculoMMC) + "," +
                     GeralUtils.CharToString(model.CorDenatran) + "," +
                     GeralUtils.NumberToString(model.IdICarros) + "," +
                     GeralUtils.CharToString(model.TipoPintura) + ")";
            
            Conexao.GetInstance().Execute<CoresVeiculoModels>(query, model);
            // The log entry uses action "I" and key "empresa-cor", for example "1-05". The model
            // is passed as both the old and the new value. It runs after the insert with a null
            // transaction, so the insert is already executed if logging fails.
            _funcoesGerais.GravaLogAlteracao( model.Empresa , 1 , "I" , "VEI_COR" , $"{model.Empresa}-{model.Cor}" , model , model , ( IDbTransaction ) null );
        }

        public void Put(CoresVeiculoModels model)
        {
            string query;
            // Reads the stored row before updating so the log can record the old values. The WHERE
            // uses the model's own Empresa and Cor.
            CoresVeiculoModels corAtual = DbContext.Obter<CoresVeiculoModels>(GetSelectString() + " WHERE EMPRESA = :Empresa and COR = :Cor", model);

            // COR is set to :Cor and the WHERE also matches :Cor, so the key value never changes.
            // Updating color "05" leaves COR as "05", and renaming a code is not possible here.
            query =  "update VEI_COR set " +
                "COR = :Cor," +
                "DES_COR = :DesCor," +
                "OCULTAR_REGISTRO = " + GeralUtils.CharToString(model.OcultarRegistro) + "," +
                "CODIGO_ESTOQUEVEIC_MMC = " + GeralUtils.CharToString(model.CodigoEstoqueVeiculoMMC) + "," +
                "COR_DENATRAN = " + GeralUtils.CharToString(model.CorDenatran) + "," +
                "ID_ICARROS = " + GeralUtils.NumberToString(model.IdICarros) + "," +
                "TIPO_PINTURA = " + GeralUtils.CharToString(model.TipoPintura) +
                " where EMPRESA = " + model.Empresa.ToString() + " and COR = :Cor";
            
            Conexao.GetInstance().Execute<CoresVeiculoModels>(query, model);
            // Action "A" logs the row read before the update as the old value and the incoming
            // model as the new value.
            _funcoesGerais.GravaLogAlteracao( model.Empresa , 1 , "A" , "VEI_COR" , $"{model.Empresa}-{model.Cor}" , corAtual , model , ( IDbTransaction ) null );
        }

        public void Delete( ExcluirCoresVeiculosModel corVeiculo )
        {
            string query;
            // Snapshot taken before the row is removed. It is the only record of the deleted
            // values for the log.
            CoresVeiculoModels corAtual = DbContext.Obter<CoresVeiculoModels>(GetSelectString() + " WHERE EMPRESA = :Empresa and COR = :Cor", corVeiculo);

            query =  " delete from VEI_COR " +
                "where EMPRESA = " + corVeiculo.Empresa.ToString() +
                " and COR = :Cor";
            
            Conexao.GetInstance().Execute<ExcluirCoresVeiculosModel>(query, corVeiculo);
            // The row no longer exists, so the snapshot is logged as both the old and the new
            // value under action "E".
            _funcoesGerais.GravaLogAlteracao( corVeiculo.Empresa , 1 , "E" , "VEI_COR" , $"{corVeiculo.Empresa}-{corVeiculo.Cor}" , corAtual , corAtual );
        }



        public List<VeiCorTipoPinturaModel> GetTipoPinturaModelo( ObterCoresVeiculosModel corVeiculo )
        {
            string query = @"select EMPRESA AS Empresa, COR AS Cor, MODELO AS Modelo, TIPO_PINTURA AS TipoPintura from VEI_COR_TIPO_PINTURA where EMPRESA = :Empresa AND COR = :Cor";
            // TrimStart removes leading spaces from Cor, so " 05" is searched as "05". A null Cor
            // throws before the query runs.
            return DbContext.ObterLista<VeiCorTipoPinturaModel>(query, new { Empresa = corVeiculo.Empresa, Cor = corVeiculo.Cor.TrimStart() });
        }

        /// <summary>
        /// Every column is bound from the model. Nothing is logged, unlike Post.
        /// </summary>
        public void PostTipoPinturaModelo( VeiCorTipoPinturaModel model )
        {
            string query = @"insert into VEI_COR_TIPO_PINTURA 
                                (EMPRESA, COR, MODELO, TIPO_PINTURA)
                            values (:Empresa, :Cor, :Modelo, :TipoPintura)";

            Conexao.GetInstance().Execute<VeiCorTipoPinturaModel>(query, model);
        }

        public void DeleteTipoPinturaModelo( int empresa, string cor, string modelo )
        {
            string query = @"delete from VEI_COR_TIPO_PINTURA where EMPRESA = :Empresa AND COR = :Cor AND MODELO = :Modelo";
            // A model is built only to carry the three bind parameters. Rows are matched on the
            // whole key empresa, cor and modelo.
            Conexao.GetInstance().Execute<VeiCorTipoPinturaModel>(query, new VeiCorTipoPinturaModel { Empresa = empresa, Cor = cor, Modelo = modelo });
        }


        public List<TipoGenericoModel> GetCorVeiculoSimples( int empresa )
        {
			// Only visible colors are returned, because a null OCULTAR_REGISTRO counts as 'N'.
			// Rows are ordered by description, and the int empresa is written into the text.
			var sql = $@"
                             select COR CODIGO, DES_COR DESCRICAO
                              from VEI_COR 
                             where EMPRESA = {empresa}
                               and coalesce(OCULTAR_REGISTRO,'N') = 'N'
                             order by DES_COR 
                            ";

			var listaCoresInvertida = Conexao.GetInstance().ObterLista<TipoGenericoModel>(sql);

            // Adds the code in parentheses unless the description equals it. Codigo "05" with
            // "CINZA" becomes "CINZA (05)", while Codigo "X" with "X" stays "X".
            listaCoresInvertida.ForEach(cor => 
            {
                cor.Descricao = cor.Descricao == cor.Codigo ? cor.Descricao : cor.Descricao + " (" + cor.Codigo + ")";
            });

            return listaCoresInvertida;
		}


        /// <summary>
        /// The aliases match PascalCase model properties for the snapshots read in Put and Delete.
        /// The trailing space lets a WHERE be appended.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA as Empresa,
                            COR as Cor,
                            DES_COR as DesCor,
                            OCULTAR_REGISTRO as OcultarRegistro,
                            CODIGO_ESTOQUEVEIC_MMC as CodigoEstoqueVeiculoMMC,
                            COR_DENATRAN as CorDenatran,
                            ID_ICARROS as IdIcarros,
                            TIPO_PINTURA as TipoPintura
                     FROM VEI_COR ";
        }

        /// <summary>
        /// Searches in three steps: an exact uppercase description match, then a description
        /// starting with the text, then the lowest COR of the empresa. For "azul", :cor is "AZUL"
        /// and :corInicio is "AZUL%", so "AZUL ESCURO" is found in step 2 if no "AZUL" exists. A
        /// null cor throws at ToUpper.
        /// </summary>
        public TipoGenericoModel GetCorPorDescricaoOuPrimeiroRegistro(int empresa, string cor)
        {
            var param = new { empresa = empresa, cor = cor.ToUpper(), corInicio = cor.ToUpper() + "%" };

            var sql = $@"
                    select COR CODIGO, DES_COR DESCRICAO
                    from VEI_COR 
                    where EMPRESA = :empresa
                      and DES_COR = :cor";

            // None of these queries has an ORDER BY, so when several rows match, which row is
            // first is not defined.
            var retorno = DbContext.ObterLista<TipoGenericoModel>(sql, param ).ToArray();

            if( retorno.Length > 0 ){
                return new TipoGenericoModel{ Codigo = retorno[0].Codigo, Descricao = retorno[0].Descricao };
            }

            sql = $@"
                    select COR CODIGO, DES_COR DESCRICAO
                    from VEI_COR 
                    where EMPRESA = :empresa
                      and DES_COR like :corInicio";

            retorno = DbContext.ObterLista<TipoGenericoModel>(sql, param ).ToArray();

            if( retorno.Length > 0 ){
                return new TipoGenericoModel{ Codigo = retorno[0].Codigo, Descricao = retorno[0].Descricao };
            }

            // The fallback ignores the text and takes the row holding the empresa's minimum COR.
            sql = $@"
                    select COR CODIGO, DES_COR DESCRICAO
                    from VEI_COR 
                    where EMPRESA = :empresa
                      and cor = (select min(COR) from VEI_COR where EMPRESA = :empresa)";

            return DbContext.Obter<TipoGenericoModel>(sql, param );
        }

        /// <summary>
        /// Reads one row by Empresa and Cor, including COR_CLARA, which the other SELECTs here
        /// leave out.
        /// </summary>
        public VeiCorModel ObterRegistroVeiCor(VeiCorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						EMPRESA Empresa,
						COR Cor,
						DES_COR DesCor,
						OCULTAR_REGISTRO OcultarRegistro,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						COR_DENATRAN CorDenatran,
						ID_ICARROS IdIcarros,
						TIPO_PINTURA TipoPintura,
						COR_CLARA CorClara
					FROM VEI_COR 
					WHERE 
						EMPRESA = :Empresa
					AND COR = :Cor";

			return DbContext.Obter<VeiCorModel>( sql, identificadorRegistro, transaction );
		}
        
		public List<VeiCorModel> ObterListaVeiCor(int empresa, string desCor, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						EMPRESA Empresa,
						COR Cor,
						DES_COR DesCor,
						OCULTAR_REGISTRO OcultarRegistro,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						COR_DENATRAN CorDenatran,
						ID_ICARROS IdIcarros,
						TIPO_PINTURA TipoPintura,
						COR_CLARA CorClara
					FROM VEI_COR
						 WHERE EMPRESA = :empresa ";
            
			// An empty desCor lists every color of the empresa. A null desCor is not equal to "",
			// so the filter is added and compares with null, which matches no row in SQL.
			if ( desCor != "" )
				sql += " AND DES_COR = :desCor ";

			return DbContext.ObterLista<VeiCorModel>( sql, new { empresa = empresa, desCor = desCor }, transaction );
		}

		/// <summary>
		/// Fully parameterized insert that also writes COR_CLARA. It writes no change log and
		/// reports the outcome as a message string instead of throwing when no row is written.
		/// </summary>
		public string CriaRegistroVeiCor(VeiCorModel registro, IDbTransaction transaction = null)
		{
			var sql = $@"INSERT INTO VEI_COR (
					EMPRESA,
					COR,
					DES_COR,
					OCULTAR_REGISTRO,
					CODIGO_ESTOQUEVEIC_MMC,
					COR_DENATRAN,
					ID_ICARROS,
					TIPO_PINTURA,
					COR_CLARA)
					VALUES (
					:Empresa,
					:Cor,
					:DesCor,
					:OcultarRegistro,
					:CodigoEstoqueveicMmc,
					:CorDenatran,
					:IdIcarros,
					:TipoPintura,
					:CorClara)";

			var linhasAfetadas = DbContext.Execute( sql, registro, transaction );

			if ( linhasAfetadas > 0 )
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

    }
}
