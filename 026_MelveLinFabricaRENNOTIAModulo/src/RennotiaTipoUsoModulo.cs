/*
 * Handles RENNOTIA usage types the same way as the other modules. The URL is read per company and
 * dealer, and RemoverRegistro reports whether an incoming record needs no insert. CriarRegistro
 * inserts within the caller's transaction, and ObterLista returns active types as generic code and
 * description pairs.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaTipoUsoModulo : BaseModulo
    {
        public RennotiaTipoUsoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public string ObterUrl(RennotiaParametroAgendamentoTipoUsoModel request)
        {
            // :Empresa and :Revenda are bound from the request's properties of the same name.
            string sql = @"SELECT P.URL_TIPO_USO FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.ExecuteScalar<string>(sql, request);
        }

        public bool RemoverRegistro(RennotiaTipoUsoModel registro)
        {
            // A null record or blank id answers true, the same as an existing row, so no insert
            // follows.
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdTipoUso))
            {
                return true;
            }
            else
            {
                string sql = @"SELECT 1 FROM RENNOTIA_TIPO_USO M WHERE M.ID_TIPO_USO = :IdTipoUso";

                // True only when a row with this id is already stored.
                return DbContext.ExecuteScalar<int?>(sql, registro) == 1;
            }
        }

        public string CriarRegistro(RennotiaTipoUsoModel registro, IDbTransaction transaction)
        {
            // Invalid input yields a message rather than an exception.
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdTipoUso))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }
            else
            {
                string sql = @"INSERT INTO RENNOTIA_TIPO_USO (
							ID_TIPO_USO,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdTipoUso,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

                // The insert runs on the caller's transaction, and the affected row count picks
                // the message.
                int rows = DbContext.Execute(sql, registro, transaction);
                return (rows > 0) ? "Registro gravado com sucesso." : "Nenhum registro foi gravado.";
            }
        }

        public List<TipoGenericoModel> ObterLista(int Empresa, int Revenda)
        {
            // Aliases Codigo and Descricao fill the generic model. A missing SITUACAO counts as
            // active, so 'ativo' passes while 'INATIVO' is left out.
            string sql = @"SELECT M.ID_TIPO_USO Codigo, M.DESCRICAO Descricao 
                        FROM RENNOTIA_TIPO_USO M 
                        WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                        AND M.EMPRESA = :Empresa
	                        AND M.REVENDA = :Revenda
                        ORDER BY M.DESCRICAO ";

            return DbContext.ObterLista<TipoGenericoModel>(sql, new { Empresa, Revenda });
        }
    }
}
