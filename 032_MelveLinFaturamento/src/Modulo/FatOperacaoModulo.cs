using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Data access for FAT_OPERACAO, the operation header with only its key and operation date.
    /// </summary>
    public class FatOperacaoModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the base; the behavior with no context comes from BaseModulo.
        /// </summary>
        public FatOperacaoModulo() : this(null)
        {
        }

        public FatOperacaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }
        /// <summary>
        /// CriaRegistroFatOperacao
        /// Cria registro no banco de dados
        /// @param   FatOperacaoModel registro
        /// @return  string informativa do resultado
        /// @history Data da Criação: 26/05/2023
        /// </summary>
        public string CriaRegistroFatOperacao(FatOperacaoModel registro, IDbTransaction transaction = null)
        {
            // Only the key and DTA_OPERACAO are written; any other header column takes its
            // database default.
            var createCommand = @"INSERT INTO FAT_OPERACAO (EMPRESA,
                                                  REVENDA,
                                                  OPERACAO,
                                                  DTA_OPERACAO)
                                         VALUES (:Empresa,
                                                 :Revenda,
                                                 :Operacao,
                                                 :DtaOperacao)";
            // Failure comes back as a message rather than an exception, so callers must check the
            // text.
            if (DbContext.Execute(createCommand, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// ObterRegistroFatOperacao
        /// Obte um registro no aplicativo com os parâmetros EMPRESA, REVENDA e OPERACAO
        /// @param   FatOperacaoBaseModel identificadorRegistro
        /// @return  Um registro que corresponde ao filtro obtido no banco de dados
        /// @history Data da Criação: 23/05/2023
        /// </summary>
        public FatOperacaoModel ObterRegistroFatOperacao(FatOperacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Parameters bind by name to the key properties of FatOperacaoBaseModel, so the filter
            // object needs Empresa, Revenda and Operacao.
            var selectCommand = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						OPERACAO Operacao,
						DTA_OPERACAO DtaOperacao
					FROM Fat_operacao 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND OPERACAO = :Operacao";

            // The result when no header matches depends on DbContext.Obter and is not decided
            // here.
            var result = DbContext.Obter<FatOperacaoModel>(selectCommand, identificadorRegistro, transaction);

            return result;
        }
    }
}
