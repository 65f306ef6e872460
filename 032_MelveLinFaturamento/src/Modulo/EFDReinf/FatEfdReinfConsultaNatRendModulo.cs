/*
 * Lists the nature-of-income codes whose validity period contains an invoice date. DataNf is cut
 * to a plain date and bound into one query over FAT_CODIGO_PAGTO_REINF. The rows are read into a
 * private row type, then mapped to responses with their dates written as dd/MM/yyyy text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    /// <summary>
    /// Nature of income codes (FAT_CODIGO_PAGTO_REINF, Tabela-01) in force on the invoice date.
    /// </summary>
    public class FatEfdReinfConsultaNatRendModulo : BaseModulo
    {
        public FatEfdReinfConsultaNatRendModulo() { }
        public FatEfdReinfConsultaNatRendModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Holds one query row. Its property names equal the SQL column aliases. The dates are
        /// nullable so that an open end date comes through as null.
        /// </summary>
        private class NaturezaRendimentoVigencia
        {
            public string Codigo { get; set; }
            public string Descricao { get; set; }
            public DateTime? DataInicio { get; set; }
            public DateTime? DataFim { get; set; }
        }

        /// <summary>
        /// The codes whose validity covers DataNf (an open end date counts as still valid), as in
        /// the validity check of FatEfdReinfConsistencias.
        /// </summary>
        public List<FatEfdReinfConsultaNatRendResponse> ConsultaNaturezaRendimento(FatEfdReinfConsultaNatRendRequest param)
        {
            // The time part is dropped, so a date with 14:30 is compared as 00:00 against both
            // bounds.
            DateTime dataNf = Convert.ToDateTime(param.DataNf).Date;

            const string sql = @"SELECT COD_RENDIMENTO Codigo,
                                        DESC_CODIGO Descricao,
                                        DTA_VALIDADE_INI DataInicio,
                                        DTA_VALIDADE_FIM DataFim
                                   FROM FAT_CODIGO_PAGTO_REINF
                                  WHERE DTA_VALIDADE_INI <= :dataInicio
                                    AND (DTA_VALIDADE_FIM IS NULL OR DTA_VALIDADE_FIM >= :dataFim)
                                  ORDER BY COD_RENDIMENTO";

            // Both parameters get the same date. For example, a code valid from 01/01 with no end
            // date matches any date after that. The SQL order by code is kept, and a null date
            // stays null in the response.
            return DbContext.ObterLista<NaturezaRendimentoVigencia>(sql, new { dataInicio = dataNf, dataFim = dataNf })
                .Select(r => new FatEfdReinfConsultaNatRendResponse
                {
                    Codigo = r.Codigo,
                    Descricao = r.Descricao,
                    DataInicio = r.DataInicio?.ToString("dd/MM/yyyy"),
                    DataFim = r.DataFim?.ToString("dd/MM/yyyy")
                })
                .ToList();
        }
    }
}
