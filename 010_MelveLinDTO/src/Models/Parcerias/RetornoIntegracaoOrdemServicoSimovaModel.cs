/*
 * Shapes a service order returned by Simova: header fields as text, plus arrays of equipment,
 * causing parts, worked-hour entries, fault descriptions and applied parts. Every value, including
 * hour meter, quantities and dates, arrives as a string. The worked-hour entries turn their date
 * texts into DateTime on demand.
 */
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoIntegracaoOrdemServicoSimovaModel : RetornoSimovaModel
    {
        public string Filial { get; set; }
        public string CodigoOS { get; set; }
        public string Chassi { get; set; }
        public string HorimetroEqpOS { get; set; }
        public string IDStatusOS { get; set; }
        public RetornoIntegracaoEquipamentoSimovaModel[] Equipamento { get; set; }

        public RetornoIntegracaoPecaCausadoraSimovaModel[] PecaCausadora { get; set; }

        public RetornoIntegracaoAptHorasTrabalhadasSimovaModel[] AptHorasTrabalhadas { get; set; }

        public RetornoIntegracaoDescFalhaSimovaModel[] DescFalha { get; set; }

        public RetornoIntegracaoPecasAplicadasSimovaModel[] PecasAplicadas { get; set; }

        /// <summary>
        /// Returns CodigoOS, which is null when the code is unset, so logs and debuggers show the
        /// order code.
        /// </summary>
        public override string ToString()
        {
            return this.CodigoOS;
        }
    }

    public class RetornoIntegracaoEquipamentoSimovaModel
    {
        public string Chassi { get; set; }

        public string Horimetro { get; set; }
    }

    public class RetornoIntegracaoPecaCausadoraSimovaModel
    {
        public string PecaCausadora { get; set; }

        public string DescricaoPecaCausadora { get; set; }
    }

    public class RetornoIntegracaoPecasAplicadasSimovaModel
    {
        public string CodigoPeca { get; set; }
        /// <summary>
        /// Kept as text; any numeric conversion is left to the caller.
        /// </summary>
        public string QuantidadeAplicada { get; set; }
    }

    public class RetornoIntegracaoAptHorasTrabalhadasSimovaModel
    {
        public string SeqServico { get; set; }

        public string CodigoParada { get; set; }

        public string DataInicialApontamento { get; set; }
        /// <summary>
        /// Caches the parsed start date; null means not yet parsed or no date text.
        /// </summary>
        private DateTime? _DataInicio { get; set; }
        public DateTime? DataInicio {
            // On the first read with non-empty text, parses it with DateTime.Parse under the
            // current culture and caches the result. Later edits to DataInicialApontamento are
            // then ignored. Null or "" gives null and is checked again on the next read. Text that
            // doesn't parse throws FormatException.
            get
            {
                if (this._DataInicio == null) {
                    if(this.DataInicialApontamento != null && this.DataInicialApontamento != "")
                    {
                        this._DataInicio = DateTime.Parse(this.DataInicialApontamento);
                    } else
                    {
                        this._DataInicio = null;
                    }
                }
                return this._DataInicio;
            }
            set {
            }
        }
        public string DataFinalApontamento { get; set; }
        private DateTime? _DataFinal { get; set; }
        public DateTime? DataFinal {
            // Works exactly like DataInicio, but over DataFinalApontamento, with its own cache in
            // _DataFinal.
            get
            {
                if (this._DataFinal == null)
                {
                    if (this.DataFinalApontamento != null && this.DataFinalApontamento != "")
                    {
                        this._DataFinal = DateTime.Parse(this.DataFinalApontamento);
                    }
                    else
                    {
                        this._DataFinal = null;
                    }
                }
                return this._DataFinal;
            }
            set
            {
            }
        }
        public string CodigoTecnico { get; set; }

        public string CodigoServico { get; set; }

        public string CodigoOs { get; set; }
    }

    public class RetornoIntegracaoDescFalhaSimovaModel
    {
        public string DescricaoCausa { get; set; }

        public string DescricaoCorrecao { get; set; }
    }
}
