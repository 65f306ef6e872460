/*
 * Every query runs on the DbContext inherited from BaseModulo, and the model passed in is the
 * parameter source. Id placeholders such as :IdFamiliaSerie match the model properties that the
 * code checks. The four Obter methods read the same RENNOTIA_PARAMETRO row and differ only in the
 * column they return. For each item type, a Remover method tests the same id that the Criar method
 * inserts, so a caller can check an id before writing it. Inserts join a transaction that the
 * caller opens and finishes, while the reads pass no transaction.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Reads catalogue source addresses from RENNOTIA_PARAMETRO and checks for or inserts family,
    /// series, model and colour rows, one table each.
    /// </summary>
    public class RennotiaItensVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// The context handed to BaseModulo here is the one every method below reaches through
        /// DbContext.
        /// </summary>
        public RennotiaItensVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns URL_FAMILIA_VEICULO from the parameter row whose EMPRESA and REVENDA equal the
        /// request's; the three methods that follow read the series, model and colour columns of
        /// that same row.
        /// </summary>
        public string ObterUrlFamiliaVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request)
        {
            var query = @"SELECT P.URL_FAMILIA_VEICULO FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";
            return DbContext.ExecuteScalar<string>(query, request);
        }

        public string ObterUrlSerieVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request)
        {
            var query = @"SELECT P.URL_SERIE_VEICULO FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";
            return DbContext.ExecuteScalar<string>(query, request);
        }

        public string ObterUrlModeloVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request)
        {
            var query = @"SELECT P.URL_MODELO_VEICULO FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";
            return DbContext.ExecuteScalar<string>(query, request);
        }

        public string ObterUrlCorVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request)
        {
            var query = @"SELECT P.URL_COR_VEICULO FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";
            return DbContext.ExecuteScalar<string>(query, request);
        }

        /// <summary>
        /// Answers true when a RENNOTIA_FAMILIA_VEICULO row with this ID_FAMILIA_SERIE exists. A
        /// null record or blank id returns true without querying, so to a caller it reads the same
        /// as a found row.
        /// </summary>
        public bool RemoverFamiliaVeiculo(RennotiaFamiliaVeiculoModel registro)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdFamiliaSerie))
                return true;

            var query = "SELECT 1 FROM RENNOTIA_FAMILIA_VEICULO F WHERE F.ID_FAMILIA_SERIE = :IdFamiliaSerie";
            var teste = DbContext.ExecuteScalar<int?>(query, registro);

            // SELECT 1 yields 1 on a match; any other scalar result gives false.
            return teste == 1;
        }

        /// <summary>
        /// Same existence test for series rows, keyed on ID_SERIE_VEICULO, with the same true
        /// result for a null record or blank id.
        /// </summary>
        public bool RemoverSerieVeiculo(RennotiaSerieVeiculoModel registro)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdSerieVeiculo))
                return true;

            var query = "SELECT 1 FROM RENNOTIA_SERIE_VEICULO S WHERE S.ID_SERIE_VEICULO = :IdSerieVeiculo";
            var teste = DbContext.ExecuteScalar<int?>(query, registro);

            return teste == 1;
        }

        /// <summary>
        /// Same existence test for model rows, keyed on ID_MODELO_VEICULO.
        /// </summary>
        public bool RemoverModeloVeiculo(RennotiaModeloVeiculoModel registro)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdModeloVeiculo))
                return true;

            var query = "SELECT 1 FROM RENNOTIA_MODELO_VEICULO M WHERE M.ID_MODELO_VEICULO = :IdModeloVeiculo";
            var teste = DbContext.ExecuteScalar<int?>(query, registro);

            return teste == 1;
        }

        /// <summary>
        /// Same existence test for colour rows, keyed on ID_COR_VEICULO.
        /// </summary>
        public bool RemoverCorVeiculo(RennotiaCorVeiculoModel registro)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdCorVeiculo))
                return true;

            var query = "SELECT 1 FROM RENNOTIA_COR_VEICULO C WHERE C.ID_COR_VEICULO = :IdCorVeiculo";
            var teste = DbContext.ExecuteScalar<int?>(query, registro);

            return teste == 1;
        }

        /// <summary>
        /// Inserts one family row inside the caller's transaction and reports the outcome as a
        /// message string rather than a bool or exception. Commit or rollback stays with the
        /// caller.
        /// </summary>
        public string CriarFamiliaVeiculo(RennotiaFamiliaVeiculoModel registro, IDbTransaction transaction)
        {
            // A null record or blank IdFamiliaSerie returns the invalid-parameters message and
            // leaves the database untouched.
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdFamiliaSerie))
                return "Nenhum registro foi gravado, parâmetros inválidos.";

            var query = @"INSERT INTO RENNOTIA_FAMILIA_VEICULO (
							ID_FAMILIA_SERIE,
							EMPRESA,
							REVENDA,
							SITUACAO,
							FAMILIA_SERIE,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdFamiliaSerie,
							:Empresa,
							:Revenda,
							:Situacao,
							:FamiliaSerie,
							:DataCriacao,
							:DataImportacao)";

            // The returned value is treated as an affected-row count. A single-row insert gives 1
            // and the success text, while 0 gives the not-saved text.
            var linha = DbContext.Execute(query, registro, transaction);
            if (linha > 0)
                return $"Registro gravado com sucesso.";
            else
                return "Nenhum registro foi gravado.";
        }

        /// <summary>
        /// Series insert, with the same guard and message contract, storing FAMILIA_SERIE next to
        /// NOME_SERIE.
        /// </summary>
        public string CriarSerieVeiculo(RennotiaSerieVeiculoModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdSerieVeiculo))
                return "Nenhum registro foi gravado, parâmetros inválidos.";

            var query = @"INSERT INTO RENNOTIA_SERIE_VEICULO (
							ID_SERIE_VEICULO,
							EMPRESA,
							REVENDA,
							SITUACAO,
							NOME_SERIE,
							FAMILIA_SERIE,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdSerieVeiculo,
							:Empresa,
							:Revenda,
							:Situacao,
							:NomeSerie,
							:FamiliaSerie,
							:DataCriacao,
							:DataImportacao)";

            var linha = DbContext.Execute(query, registro, transaction);
            if (linha > 0)
                return $"Registro gravado com sucesso.";
            else
                return "Nenhum registro foi gravado.";
        }

        /// <summary>
        /// Model insert, which fills both FAMILIA_SERIE and SERIE_VEICULO in addition to
        /// NOME_MODELO and CODIGO_MODELO.
        /// </summary>
        public string CriarModeloVeiculo(RennotiaModeloVeiculoModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdModeloVeiculo))
                return "Nenhum registro foi gravado, parâmetros inválidos.";

            var query = @"INSERT INTO RENNOTIA_MODELO_VEICULO (
							ID_MODELO_VEICULO,
							EMPRESA,
							REVENDA,
							SITUACAO,
							NOME_MODELO,
							CODIGO_MODELO,
							FAMILIA_SERIE,
							SERIE_VEICULO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdModeloVeiculo,
							:Empresa,
							:Revenda,
							:Situacao,
							:NomeModelo,
							:CodigoModelo,
							:FamiliaSerie,
							:SerieVeiculo,
							:DataCriacao,
							:DataImportacao)";

            var linha = DbContext.Execute(query, registro, transaction);
            if (linha > 0)
                return $"Registro gravado com sucesso.";
            else
                return "Nenhum registro foi gravado.";
        }

        /// <summary>
        /// Colour insert has no family or series column, only name, code, EMPRESA, REVENDA,
        /// SITUACAO and the two dates.
        /// </summary>
        public string CriarCorVeiculo(RennotiaCorVeiculoModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdCorVeiculo))
                return "Nenhum registro foi gravado, parâmetros inválidos.";

            var query = @"INSERT INTO RENNOTIA_COR_VEICULO (
							ID_COR_VEICULO,
							EMPRESA,
							REVENDA,
							SITUACAO,
							NOME_COR,
							CODIGO_COR,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdCorVeiculo,
							:Empresa,
							:Revenda,
							:Situacao,
							:NomeCor,
							:CodigoCor,
							:DataCriacao,
							:DataImportacao)";

            // As in the other inserts, a result of 0 returns the not-saved message instead of
            // throwing, so the caller must read the text to tell the two outcomes apart.
            var linha = DbContext.Execute(query, registro, transaction);
            if (linha > 0)
                return $"Registro gravado com sucesso.";
            else
                return "Nenhum registro foi gravado.";
        }
    }
}
