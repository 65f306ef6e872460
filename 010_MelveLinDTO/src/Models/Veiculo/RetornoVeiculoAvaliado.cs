/*
 * Carries the data of a vehicle that was already evaluated. It holds identification, years, fuel,
 * tax codes, prices and dates, fields for machines and trucks, the related expense and
 * special-need lists, and a sequence number. No attributes restrict these values. Unset value-type
 * fields read 0, '\0' or false, and unset references and nullables read null.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoVeiculoAvaliado
    {
        // Query IF verificarVeiculoJaAvaliado

        public int? PortasVeiculo { get; set; }

        /// <summary>
        /// RenavamVeiculo and PlacaVeiculo are strings, so any leading zeros are kept as given.
        /// </summary>
        public string RenavamVeiculo { get; set; }

        public string Molicar { get; set; }

        public string CorVeiculo { get; set; }

        public string CodigoFipe { get; set; }

        public string CorInterna { get; set; }

        /// <summary>
        /// The model and manufacturing years are non-nullable ints, so an unset year reads 0.
        /// </summary>
        public int AnoFabricacaoVeiculo { get; set; }

        public int AnoModeloVeiculo { get; set; }

        /// <summary>
        /// Single-character codes such as this one read '\0' when unset.
        /// </summary>
        public char CombustivelVeiculo { get; set; }

        public int? QuilometragemVeiculo { get; set; }

        public string PlacaVeiculo { get; set; }

        public string ModeloVeiculo { get; set; }

        /// <summary>
        /// A long?, so the NCM fits in it, and the value stays null when it is not given.
        /// </summary>
        public long? Ncm { get; set; }

        public int? CodTributacaoVeiculo { get; set; }

        /// <summary>
        /// Unlike CodTributacaoVeiculo, the frete, seguro and opcionais codes are not nullable, so
        /// they read 0 when not filled.
        /// </summary>
        public int TributaFreteVeiculo { get; set; }

        public int TributaSeguroVeiculo { get; set; }

        public int TributaOpcionaisVeiculo { get; set; }

        public char NovoUsadoVeiculo { get; set; }

        public char TipoComercializacaoVeiculo { get; set; }

        public char TipoVeiculo { get; set; }

        public string CilindradaVeiculo { get; set; }

        public string PotenciaMotorVeiculo { get; set; }

        /// <summary>
        /// Prices are nullable decimals, so null stays distinct from a price of 0.
        /// </summary>
        public decimal? PrecoRevenda { get; set; }

        public decimal? ValCompra { get; set; }

        public int? Fornecedor { get; set; }

        public string FormulaVeiculo { get; set; }
        public string DescricaoPadrao { get; set; }
        public string DesVeiculo { get; set; }

        public DateTime? DataEntrada { get; set; }

        public DateTime? DataDocumento { get; set; }

        public DateTime? DataInicio { get; set; }

        public string ModeloNF { get; set; }
        public int? VersaoWebmotors { get; set; }
        public int? MarcaWebmotors { get; set; }
        public int? ModeloWebmotors { get; set; }
        public int? Departamento { get; set; }

        public int CategoriaVeiculo { get; set; }

        // Campos Máquinas, Caminhões e Equipamentos
        public string EqControlador { get; set; }
        /// <summary>
        /// Every Eq* field is a free string with no length limit.
        /// </summary>
        public string EqTransferencia { get; set; }
        public string EqTurbo { get; set; }
        public string EqPotenciaRpm { get; set; }
        public string EqBombaInjetora { get; set; }
        public string EqSoCpl { get; set; }
        public string EqSerieGerador { get; set; }
        public string EqPotenciaTensao { get; set; }
        public string EqRegimeOperacao { get; set; }
        public string EqGarantia { get; set; }
        public string EqStartup { get; set; }
        public string EqFiltroAr { get; set; }

        public string EqFiltroLubrificante { get; set; }

        public string EqFiltroCombustivel { get; set; }

        public string EqFiltroDagua { get; set; }

        public string EqEntregaStartup { get; set; }

        public string EqSerieModelo { get; set; }

        public string EqMotor { get; set; }

        // VeiDespesaEntradaCrossRefe
        public List<DespesasRecebimentoVeiculos> DespesasVeiculo { get; set; }
        /// <summary>
        /// Unlike the other amounts, AvaliacaoUsado is a non-nullable decimal, so it reads 0 when
        /// absent.
        /// </summary>
        public decimal AvaliacaoUsado { get; set; }
        public int? PropostaAvaliacao { get; set; }
        /// <summary>
        /// Neither list has an initializer, so each stays null until it is assigned.
        /// </summary>
        public List<NecessidadeEspecialVeiculo> NecessidadeEspecialVeiculo { get; set; }
        public int Sequencia { get; set; }
    }
}
