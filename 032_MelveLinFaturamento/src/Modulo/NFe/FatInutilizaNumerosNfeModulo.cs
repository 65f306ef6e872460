/*
 * Reads and writes FAT_INUTILIZA_NUMEROS_NFE, where NF-e number ranges set for inutilização are
 * stored per empresa, revenda, série, modelo and ano. Three independent operations share the base
 * DbContext. One finds the start of the stored range that contains a given number. One tests
 * whether an exact range is already stored. One inserts a new range, optionally inside the
 * caller's transaction. Query parameters are bound by name from the model or anonymous object
 * passed in.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Linq;

namespace MelveLin.Faturamento.Modulo.NFe
{
    public class FatInutilizaNumerosNfeModulo : BaseModulo
    {
        public FatInutilizaNumerosNfeModulo() : this(null) { }
        /// <summary>
        /// The parameterless constructor chains here with null, leaving the choice of context to
        /// BaseModulo.
        /// </summary>
        public FatInutilizaNumerosNfeModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// Metodo responsavel por buscar o numero inicial da inutilizacao, caso nao exista retorna zero
        /// </summary>
        public long GetNroInicial(GetNroInicialRequestModel pFiltro)
        {
            // Fields are checked in this order and only the first missing one is reported, as a
            // BeltaroException with 412 as its third argument. Zero counts as missing for Empresa
            // and Revenda.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }
            else if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }
            else if (string.IsNullOrEmpty(pFiltro.SerieNotaFiscal))
            {
                throw new BeltaroException($"Falta informar o campo [{"Série"}].", null, 412);
            }
            else if (string.IsNullOrEmpty(pFiltro.NotaFiscalChaveAcesso))
            {
                throw new BeltaroException($"Falta informar o campo [{"Número Chave Nota Fiscal"}].", null, 412);
            }

            // NotaFiscalChaveAcesso is compared with the stored bounds using BETWEEN, which
            // includes both ends. Example: a stored range 100–150 matches 100, 120 and 150, and
            // yields 100. MODELO and ANO are not filtered, so ranges from different years of the
            // same série can both match.
            const string queryId1 = @"SELECT NRO_INICIAL
                            FROM FAT_INUTILIZA_NUMEROS_NFE
                            WHERE EMPRESA = :Empresa
	                            AND REVENDA = :Revenda
	                            AND :NotaFiscalChaveAcesso BETWEEN NRO_INICIAL
		                            AND NRO_FINAL
	                            AND SERIE = :SerieNotaFiscal";

            // pFiltro itself supplies the parameters, so its property names must match :Empresa,
            // :Revenda, :NotaFiscalChaveAcesso and :SerieNotaFiscal.
            return DbContext.ExecuteScalar<long>(queryId1, pFiltro);
        }

        /// <summary>
        /// Metodo responsavel por verificar se a NFE ja foi inutilizada
        /// </summary>
        public bool VerificarSeNfeJaFoiInutilizada(int empresa, int revenda, long nroInicial, long nroFinal, string serie, int modelo, int ano)
        {
            try
            {
                // Requires an exact match on all seven key fields, so an overlapping but different
                // range is not found.
                const string query = @"select finn.NRO_INICIAL
                                 from FAT_INUTILIZA_NUMEROS_NFE finn
                                where EMPRESA = :empresa
                                  and REVENDA = :revenda
                                  and NRO_INICIAL = :nroInicial
                                  and NRO_FINAL = :nroFinal
                                  and SERIE = :serie
                                  and MODELO = :modelo
                                  and ANO = :ano";

                // The found NRO_INICIAL is read as an int and compared with zero, so a matching
                // row whose NRO_INICIAL is 0 also gives false.
                return DbContext.ExecuteScalar<int>(query, new
                {
                    empresa,
                    revenda,
                    nroInicial,
                    nroFinal,
                    serie,
                    modelo,
                    ano
                }) > 0;
            }
            catch (Exception ex)
            {
                // The message keeps the method name and the inner message; the inner exception
                // itself is not passed on.
                throw new BeltaroException($"Erro no método [{nameof(VerificarSeNfeJaFoiInutilizada)}]. [{ex.Message}]");
            }
        }

        /// <summary>
        /// Metodo responsavel por gravar o nro nfe pra ser inutilizado
        /// </summary>
        public bool InutilizaNumeroNfe(FatInutilizaNumerosNfeBelrorixModel model, System.Data.IDbTransaction transaction = null)
        {
            // Column values come from model properties by parameter name. DataHoraSolicitado,
            // DataHoraProcessado and Protocolo differ from their column names, so the model must
            // expose those property names.
            const string queryInserir = @"INSERT INTO FAT_INUTILIZA_NUMEROS_NFE (EMPRESA,
                                                                  REVENDA,
                                                                  ANO,
                                                                  MODELO,
                                                                  SERIE,
                                                                  NRO_INICIAL,
                                                                  NRO_FINAL,
                                                                  JUSTIFICATIVA,
                                                                  DATA_HORA_SOLICITACAO,
                                                                  DATA_HORA_PROCESSAMENTO,
                                                                  NRO_PROTOCOLO,
                                                                  XML_NOTA,
                                                                  STATUS_ENVIO_DOME)
                                                          VALUES (:Empresa,
                                                                  :Revenda,
                                                                  :Ano,
                                                                  :Modelo,
                                                                  :Serie,
                                                                  :NroInicial,
                                                                  :NroFinal,
                                                                  :Justificativa,
                                                                  :DataHoraSolicitado,
                                                                  :DataHoraProcessado,
                                                                  :Protocolo,
                                                                  :XmlNota,
                                                                  :StatusEnvioDome)";

            // Passing the caller's transaction lets the insert commit or roll back together with
            // other work. True means at least one row was inserted. Database errors are not caught
            // here.
            return DbContext.Execute(
                queryInserir,
                model, transaction) > 0;
        }
    }
}
