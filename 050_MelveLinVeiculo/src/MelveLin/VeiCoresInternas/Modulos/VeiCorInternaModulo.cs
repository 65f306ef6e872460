/*
 * Reads and maintains VEI_COR_INTERNA, a table of colour records keyed by EMPRESA and COR, through
 * the inherited DbContext. The query, insert, update and delete methods take an optional
 * transaction. Insert, update and delete write an audit entry through
 * FuncoesGerais.GravaLogAlteracao, with codes I, A and E, only when at least one row was affected.
 * Update and delete read the current row first so the audit entry can carry the prior values. Two
 * helpers return a fixed list of colour codes and a flag object based on the brand of an
 * empresa/revenda pair.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Financeiro.Requests;
using MelveLin.DTO.Models.VeiCoresInternas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;

namespace MelveLin.VeiCoresInternas.Modulos
{
    public class VeiCorInternaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the DbContext constructor with null as the context.
        /// </summary>
        public VeiCorInternaModulo() : this(null)
        {
        }

        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        public VeiCorInternaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The aliases match VeiCorInternaModel property names. The text has no WHERE clause, so
        /// the update and delete paths append their own filter.
        /// </summary>
        private string GetSelectString()
        {
            return @"SELECT 
						EMPRESA Empresa,
						COR Cor,
						DES_COR DesCor,
						OCULTAR_REGISTRO OcultarRegistro,
						COR_CLARA CorClara,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						COR_DENATRAN CorDenatran,
						ID_ICARROS IdIcarros,
						TIPO_PINTURA TipoPintura
					FROM VEI_COR_INTERNA
										";
        }

        /// <summary>
        /// Returns every colour of one empresa, including hidden ones, since OCULTAR_REGISTRO is
        /// not filtered.
        /// </summary>
        public List<VeiCorInternaModel> ObterListaVeiCorInterna(int empresa, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						COR Cor,
						DES_COR DesCor,
						OCULTAR_REGISTRO OcultarRegistro,
						COR_CLARA CorClara,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						COR_DENATRAN CorDenatran,
						ID_ICARROS IdIcarros,
						TIPO_PINTURA TipoPintura
					FROM VEI_COR_INTERNA
						 WHERE EMPRESA = :empresa " ;

            return DbContext.ObterLista<VeiCorInternaModel>(sql, new { empresa }, transaction);
        }

        /// <summary>
        /// Builds a new in-memory list on each call, with sixteen entries coded "01" to "16", and
        /// never touches the database.
        /// </summary>
        public List<CodigoDenatram> ObterCoresDenatram()
        {
            return new List<CodigoDenatram>()
            {
              new CodigoDenatram(){ CodigoCor = "01", Descricao = "AMARELO"},
              new CodigoDenatram(){ CodigoCor = "02", Descricao = "AZUL"},
              new CodigoDenatram(){ CodigoCor = "03", Descricao = "BEGE"},
              new CodigoDenatram(){ CodigoCor = "04", Descricao = "BRANCA"},
              new CodigoDenatram(){ CodigoCor = "05", Descricao = "CINZA"},
              new CodigoDenatram(){ CodigoCor = "06", Descricao = "DOURADA"},
              new CodigoDenatram(){ CodigoCor = "07", Descricao = "GRENA"},
              new CodigoDenatram(){ CodigoCor = "08", Descricao = "LARANJA"},
              new CodigoDenatram(){ CodigoCor = "09", Descricao = "MARROM"},
              new CodigoDenatram(){ CodigoCor = "10", Descricao = "PRATA"},
              new CodigoDenatram(){ CodigoCor = "11", Descricao = "PRETA"},
              new CodigoDenatram(){ CodigoCor = "12", Descricao = "ROSA"},
              new CodigoDenatram(){ CodigoCor = "13", Descricao = "ROXA"},
              new CodigoDenatram(){ CodigoCor = "14", Descricao = "VERDE"},
              new CodigoDenatram(){ CodigoCor = "15", Descricao = "VERMELHA"},
              new CodigoDenatram(){ CodigoCor = "16", Descricao = "FANTASIA"},
            };
        }

        /// <summary>
        /// identificadorRegistro is bound directly as the parameter object, so its Empresa and Cor
        /// properties fill :Empresa and :Cor. The result depends on DbContext.Obter when no row
        /// matches.
        /// </summary>
        public VeiCorInternaModel ObterRegistroVeiCorInterna(VeiCorInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						COR Cor,
						DES_COR DesCor,
						OCULTAR_REGISTRO OcultarRegistro,
						COR_CLARA CorClara,
						CODIGO_ESTOQUEVEIC_MMC CodigoEstoqueveicMmc,
						COR_DENATRAN CorDenatran,
						ID_ICARROS IdIcarros,
						TIPO_PINTURA TipoPintura
					FROM VEI_COR_INTERNA 
					WHERE 
						EMPRESA = :Empresa
					AND COR = :Cor";

            return DbContext.Obter<VeiCorInternaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Returns a status message instead of throwing when no row is inserted; database errors
        /// reach the caller unchanged.
        /// </summary>
        public string CriaRegistroVeiCorInterna(VeiCorInternaModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO VEI_COR_INTERNA (
					EMPRESA,
					COR,
					DES_COR,
					OCULTAR_REGISTRO,
					COR_CLARA,
					CODIGO_ESTOQUEVEIC_MMC,
					COR_DENATRAN,
					ID_ICARROS,
					TIPO_PINTURA)
					VALUES (
					:Empresa,
					:Cor,
					:DesCor,
					:OcultarRegistro,
					:CorClara,
					:CodigoEstoqueveicMmc,
					:CorDenatran,
					:IdIcarros,
					:TipoPintura)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                // An insert has no prior state, so the same record is passed as both the old and
                // the new value. Its key is formatted as Empresa-Cor, for example "1-07".
                _funcoesGerais.GravaLogAlteracao(
                                                                registro.Empresa,
                                                                1,
                                                                "I",
                                                                "VEI_COR_INTERNA",
                                                                $"{registro.Empresa}-{registro.Cor}",
                                                                registro,
                                                                registro
                                                               );

                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroVeiCorInterna(VeiCorInternaModel registro, VeiCorInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The snapshot is matched by EMPRESA and COR and read outside the transaction.
            var reg = DbContext.Obter<VeiCorInternaModel>(GetSelectString() + " where COR = :Cor AND EMPRESA = :Empresa ", new { identificadorRegistro.Cor, identificadorRegistro.Empresa });

            // SET includes the key columns, so a record can be re-keyed. WHERE matches
            // OriginalEmpresa and OriginalCor, which VeiCorInternaUpdateModel builds from
            // identificadorRegistro, while the new values come from registro. For example,
            // identifier (1, "A") with registro.Cor "B" turns row 1-A into 1-B.
            string sql = @"UPDATE VEI_COR_INTERNA SET 
						EMPRESA = :Empresa,
						COR = :Cor,
						DES_COR = :DesCor,
						OCULTAR_REGISTRO = :OcultarRegistro,
						COR_CLARA = :CorClara,
						CODIGO_ESTOQUEVEIC_MMC = :CodigoEstoqueveicMmc,
						COR_DENATRAN = :CorDenatran,
						ID_ICARROS = :IdIcarros,
						TIPO_PINTURA = :TipoPintura
					WHERE
						EMPRESA = :OriginalEmpresa
					AND COR = :OriginalCor";

            try
            {
                if (DbContext.Execute(sql, new VeiCorInternaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    // The audit key uses the new Empresa-Cor, with reg as the before-values and
                    // registro as the after-values.
                    _funcoesGerais.GravaLogAlteracao(
                                                                    registro.Empresa,
                                                                    1,
                                                                    "A",
                                                                    "VEI_COR_INTERNA",
                                                                    $"{registro.Empresa}-{registro.Cor}",
                                                                    reg,
                                                                    registro
                                                                   );

                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception e)
            {
                // Any database error, including key or FK conflicts, becomes a BeltaroException
                // with code 412 that includes the full inner exception text.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'VEI_COR_INTERNA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{e.ToString()}", "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Reads the row before deleting it so the audit entry keeps its contents. When nothing
        /// matches, the delete affects zero rows and no audit entry is written.
        /// </summary>
        public string ExcluiRegistroVeiCorInterna(int Empresa, 
			string Cor, 
			IDbTransaction transaction = null)
        {
            var reg = DbContext.Obter<VeiCorInternaModel>(GetSelectString() + " where COR = :Cor AND EMPRESA = :Empresa ", new { Cor, Empresa });

            string sql = @"DELETE FROM VEI_COR_INTERNA WHERE EMPRESA = :Empresa
					AND COR = :Cor";

            try
            {
                var retVal = DbContext.Execute(sql, new VeiCorInternaModel() { Empresa = Empresa, Cor = Cor }, transaction);

                if (retVal > 0)
                {
                    _funcoesGerais.GravaLogAlteracao(
                                                                    Empresa,
                                                                    1,
                                                                    "E",
                                                                    "VEI_COR_INTERNA",
                                                                    $"{Empresa}-{Cor}",
                                                                    reg,
                                                                    reg
                                                                   );

                    // The message reports the affected row count, for example "1 registro(s)
                    // excluído(s) com sucesso".
                    return retVal.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception e)
            {
                // Any failure, including constraint violations, is rethrown as BeltaroException
                // with code 412 and the full text of the inner exception.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'VEI_COR_INTERNA'.{e.ToString()}", null, 412, "", null);
            }
        }

        /// <summary>
        /// MarcaMITS becomes true only when GerRevendaModulo reports the brand exactly as "MITS".
        /// Any other value, including null, leaves the default.
        /// </summary>
        public VeiMarcaCorInterna RetornaInputsInvisiveis(int Empresa, int Revenda)
        {
            var marcaRevenda = new GerRevendaModulo().ObterMarca(Empresa, Revenda);

            var response = new VeiMarcaCorInterna();

            if (marcaRevenda == "MITS")
            {
                response.MarcaMITS = true;
            }

            return response;
        }
    }
}
