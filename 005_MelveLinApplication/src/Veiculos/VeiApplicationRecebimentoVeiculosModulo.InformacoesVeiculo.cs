/*
 * Fills one vehicle line item (VeiculosNota) of an imported vehicle receipt note from previously
 * stored vehicle data, and stamps purchase, document and entry dates on the note model. The two
 * DefinirInformacoesVeiculo overloads do identical copying, one for an adjustment/reversal import
 * result and one for a fiscal-note import result, and both fall back to the vehicle model record
 * for Renavam and Molicar. DefinirInformacoesAdicionais copies equipment, registration and
 * import-clearance fields, mostly overwriting only when the source value is present.
 * DefinirInformacoesEcommerce reads item.Veiculo and item.NovoUsadoVeiculo, so it depends on
 * DefinirInformacoesVeiculo having run first. The operation's SubtipoTransacao code ('S', 'D',
 * 'T') selects the branches throughout.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Oficina.Modulo;
using System;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using System.Data.Common;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo : BaseModulo
    {
		/// <summary>
		/// Copies the stored vehicle's attributes onto the line item and sets the note dates for an
		/// adjustment/reversal import; the order of the date steps near the end matters.
		/// </summary>
		private void DefinirInformacoesVeiculo(ImportaNotaAjusteEstornoRecebimentoVeiculosResult model, VeiculosNota item, ImportaVeiculoParaEstornoNotaResult infoVeiculos, OperacaoRecebimentoVeiculoModel infoOperacao, string marcaRevenda, int empresa)
		{
			// For subtype 'S', the vehicle code is kept only when Armazenagem equals
			// Convert.ToInt32('S'), which is 83, the character code of 'S'. Otherwise the item
			// gets no vehicle code; every other subtype always keeps it.
			if (infoOperacao.SubtipoTransacao == 'S')
			{
				if (infoOperacao.Armazenagem == Convert.ToInt32('S'))
				{
					item.Veiculo = infoVeiculos.Veiculo;
				}
				else
				{
					item.Veiculo = null;
				}
			}
			else
			{
				item.Veiculo = infoVeiculos.Veiculo;
			}			
			item.ChassiVeiculo = infoVeiculos.Chassi;
			item.ModeloVeiculo = infoVeiculos.Modelo;
			item.EdicaoVeiculo = infoVeiculos.Edicao;
			item.CorVeiculo = infoVeiculos.Cor;
			item.AnoFabricacaoVeiculo = infoVeiculos.AnoFabricacao;
			item.AnoModeloVeiculo = infoVeiculos.AnoModelo;
			item.MotorVeiculo = infoVeiculos.Motor;
			item.CilindradaVeiculo = infoVeiculos.Cilindrada;
			item.Ncm = infoVeiculos.PosicaoFiscal;
			item.CabinaVeiculo = infoVeiculos.Cabina;
			item.PotenciaMotorVeiculo = infoVeiculos.PotenciaMotor;
			item.CambioVeiculo = infoVeiculos.Cambio;
			item.DiferencialVeiculo = infoVeiculos.Diferencial;
			item.CodChaveVeiculo = infoVeiculos.CodChave;
			item.PacoteVeiculo = infoVeiculos.Pacote;
			item.CategoriaVeiculo = infoVeiculos.Categoria;
			// Fuel is converted only when the source string has content, so a null or empty source
			// leaves the item's existing fuel value untouched.
			if (!string.IsNullOrEmpty(infoVeiculos.Combustivel))
			{
                item.CombustivelVeiculo = infoVeiculos.Combustivel.ToChar();
			}
			item.AcabamentoVeiculo = infoVeiculos.Acabamento;
			item.RenavamVeiculo = infoVeiculos.Renavam;
			item.ValCompraVeiculo = model.ValCompra;
			// Normalises the flag to two values: anything other than exactly "S" (null, empty,
			// lowercase "s") becomes "N".
			if (item.ComAvalias != "S")
			{
				item.ComAvalias = "N";
			}
			item.DesAvalias = infoVeiculos.DesAvalias;
            item.CodEanGtin = infoVeiculos.CodEanGtin;
            item.CodEanTribGtin = infoVeiculos.CodEanTribGtin;
            
            // A missing GTIN or taxable GTIN is replaced by the literal "SEM GTIN", so these two
            // fields are never left null or empty.
            if (String.IsNullOrEmpty(infoVeiculos.CodEanGtin))
            {
                item.CodEanGtin = "SEM GTIN";
            }

            if (String.IsNullOrEmpty(infoVeiculos.CodEanTribGtin))
            {
                item.CodEanTribGtin = "SEM GTIN";
            }
            
            // Internal colour is copied only for brand "TOYO" and only when non-empty; in every
            // other case the item keeps its prior value.
            if (marcaRevenda == "TOYO" && !string.IsNullOrEmpty(infoVeiculos.CorInterna))
			{
				item.CorInterna = infoVeiculos.CorInterna;
			}
			var modulo = new VeiModeloModulo();
			// Loads the model record for this company and model code; it serves as the fallback
			// source for the two fields below.
			var infoModelo = modulo.ObterRegistroVeiModelo(empresa, item.ModeloVeiculo, null);
			// Only a null Renavam falls back to the model record; an empty string from the vehicle
			// data is kept as is.
			if (item.RenavamVeiculo == null)
			{
				item.RenavamVeiculo = infoModelo.Renavam;
			}
			if (item.Molicar == null)
			{
				item.Molicar = infoModelo.Molicar;
			}
			item.FormulaVeiculo = infoVeiculos.Formula;
			item.TipoComercializacaoVeiculo = infoVeiculos.TipoComercializacao;
			item.NovoUsadoVeiculo = infoVeiculos.NovoUsado;
			item.TipoVeiculo = infoVeiculos.TipoVeiculo.ToChar();
			item.TipoPinturaVeiculo = infoVeiculos.TipoPintura.ToChar();
			item.ObservacaoVeiculo = infoVeiculos.Observacao;
			item.IdentificacaoVeiculo = infoVeiculos.Identificacao;
			item.Situacao = infoVeiculos.Situacao;
			item.TributaVeiculo = infoVeiculos.TributaVeiculo;
			item.TributaFreteVeiculo = infoVeiculos.TributaFrete;
			item.TributaSeguroVeiculo = infoVeiculos.TributaSeguro;
			item.TributaOpcionaisVeiculo = infoVeiculos.TributaOpcionais;
			item.PaisOrigem = infoVeiculos.PaisOrigem;
			item.ChassiPaisOrigem = infoVeiculos.ChassiPaisOrigem;
			item.GuiaImportacao = infoVeiculos.GuiaImportacao;
			item.DtaGuiaImportacao = infoVeiculos.DtaGuiaImportacao;
			item.DocImportacao = infoVeiculos.DocImportacao;
			item.DtaImportacao = infoVeiculos.DtaImportacao;
			item.DesVeiculo = infoVeiculos.DesVeiculo;
			item.Reservado = infoVeiculos.Reservado;
			item.FpJuros1 = infoVeiculos.FpJuros1;
			item.FpDias1 = infoVeiculos.FpDias1;
			item.FpJuros2 = infoVeiculos.FpJuros2;
			item.FpDias2 = infoVeiculos.FpDias2;
			item.FpJuros3 = infoVeiculos.FpJuros3;
			item.FpDias3 = infoVeiculos.FpDias3;
			item.FpJuros4 = infoVeiculos.FpJuros4;
			item.FpDias4 = infoVeiculos.FpDias4;
			item.FpJuros5 = infoVeiculos.FpJuros5;
			item.FpDias5 = infoVeiculos.FpDias5;
			item.RodadoTraseiro = infoVeiculos.RodadoTraseiro;
			item.RodadoDianteiro = infoVeiculos.RodadoDianteiro;
			item.SerieEixoDianteiro = infoVeiculos.SerieEixoDianteiro;
			item.SerieEixoTraseiro = infoVeiculos.SerieEixoTraseiro;
			item.SerieEixoTransmissao = infoVeiculos.SerieEixoTransmissao;
			item.TipoTracao = infoVeiculos.TipoTracao;
			model.DataCompra = infoVeiculos.DtaCompraFabrica;
			// DataDocumento must be taken before DtaEntrada is overwritten below, so it holds the
			// note's original entry date rather than the new one.
			model.DataDocumento = model.DtaEntrada;
			// Subtypes 'D' and 'S' stamp the current clock time as the entry date; all others
			// reuse the vehicle's stored entry date.
			if (infoOperacao.SubtipoTransacao == 'D' || infoOperacao.SubtipoTransacao == 'S')
			{
				model.DtaEntrada = DateTime.Now;
			}
			else
			{
				model.DtaEntrada = infoVeiculos.DtaEntrada;
			}
			model.DataInicio = infoVeiculos.DtaInicioCorrecao;
			model.DataFim = infoVeiculos.DtaFimCorrecao;
			// This is the purchase value the item ends up with, replacing the one set from
			// model.ValCompra: for example ValTotal 100000 minus ValOpcionais 8000 gives 92000.
			item.ValCompraVeiculo = item.ValTotal - item.ValOpcionais;
		}
		
		/// <summary>
		/// Same copying and date logic as the overload above, applied to a fiscal-note import
		/// result; the same order constraint between DataDocumento and DtaEntrada applies.
		/// </summary>
		private void DefinirInformacoesVeiculo(ImportarNotaFiscalRecebimentoVeiculosResult model, VeiculosNota item, ImportaVeiculoParaEstornoNotaResult infoVeiculos, OperacaoRecebimentoVeiculoModel infoOperacao, string marcaRevenda, int empresa)
		{
			// Subtype 'S' keeps the vehicle code only when Armazenagem is 83 (the code of 'S');
			// other subtypes always keep it.
			if (infoOperacao.SubtipoTransacao == 'S')
			{
				if (infoOperacao.Armazenagem == Convert.ToInt32('S'))
				{
					item.Veiculo = infoVeiculos.Veiculo;
				}
				else
				{
					item.Veiculo = null;
				}
			}
			else
			{
				item.Veiculo = infoVeiculos.Veiculo;
			}
			item.Reservado = infoVeiculos.Reservado;
			item.ChassiVeiculo = infoVeiculos.Chassi;
			item.ModeloVeiculo = infoVeiculos.Modelo;
			item.EdicaoVeiculo = infoVeiculos.Edicao;
			item.CorVeiculo = infoVeiculos.Cor;
			item.AnoFabricacaoVeiculo = infoVeiculos.AnoFabricacao;
			item.AnoModeloVeiculo = infoVeiculos.AnoModelo;
			item.MotorVeiculo = infoVeiculos.Motor;
			item.CilindradaVeiculo = infoVeiculos.Cilindrada;
			item.Ncm = infoVeiculos.PosicaoFiscal;
			item.CabinaVeiculo = infoVeiculos.Cabina;
			item.PotenciaMotorVeiculo = infoVeiculos.PotenciaMotor;
			item.CambioVeiculo = infoVeiculos.Cambio;
			item.DiferencialVeiculo = infoVeiculos.Diferencial;
			item.CodChaveVeiculo = infoVeiculos.CodChave;
			item.PacoteVeiculo = infoVeiculos.Pacote;
			item.CategoriaVeiculo = infoVeiculos.Categoria;
			if (!string.IsNullOrEmpty(infoVeiculos.Combustivel))
			{
                item.CombustivelVeiculo = infoVeiculos.Combustivel.ToChar();
			}
			item.AcabamentoVeiculo = infoVeiculos.Acabamento;
			item.RenavamVeiculo = infoVeiculos.Renavam;
			item.ValCompraVeiculo = model.ValCompra;
			// Any value other than exactly "S" is normalised to "N".
			if (item.ComAvalias != "S")
			{
				item.ComAvalias = "N";
			}
			item.DesAvalias = infoVeiculos.DesAvalias;
            item.CodEanGtin = infoVeiculos.CodEanGtin;
            item.CodEanTribGtin = infoVeiculos.CodEanTribGtin;
            
            // Empty or null GTIN codes become the literal "SEM GTIN".
            if (String.IsNullOrEmpty(infoVeiculos.CodEanGtin))
            {
                item.CodEanGtin = "SEM GTIN";
            }

            if (String.IsNullOrEmpty(infoVeiculos.CodEanTribGtin))
            {
                item.CodEanTribGtin = "SEM GTIN";
            }
            
            if (marcaRevenda == "TOYO" && !string.IsNullOrEmpty(infoVeiculos.CorInterna))
			{
				item.CorInterna = infoVeiculos.CorInterna;
			}
			var modulo = new VeiModeloModulo();
			var infoModelo = modulo.ObterRegistroVeiModelo(empresa, item.ModeloVeiculo, null);
			// Renavam and Molicar are filled from the model record only when still null on the
			// item.
			if (item.RenavamVeiculo == null)
			{
				item.RenavamVeiculo = infoModelo.Renavam;
			}
			if (item.Molicar == null)
			{
				item.Molicar = infoModelo.Molicar;
			}
			item.FormulaVeiculo = infoVeiculos.Formula;
			item.TipoComercializacaoVeiculo = infoVeiculos.TipoComercializacao;
			item.NovoUsadoVeiculo = infoVeiculos.NovoUsado;
			item.TipoVeiculo = infoVeiculos.TipoVeiculo.ToChar();
			item.TipoPinturaVeiculo = infoVeiculos.TipoPintura.ToChar();
			item.ObservacaoVeiculo = infoVeiculos.Observacao;
			item.IdentificacaoVeiculo = infoVeiculos.Identificacao;
			item.Situacao = infoVeiculos.Situacao;
			item.TributaVeiculo = infoVeiculos.TributaVeiculo;
			item.TributaFreteVeiculo = infoVeiculos.TributaFrete;
			item.TributaSeguroVeiculo = infoVeiculos.TributaSeguro;
			item.TributaOpcionaisVeiculo = infoVeiculos.TributaOpcionais;
			item.PaisOrigem = infoVeiculos.PaisOrigem;
			item.ChassiPaisOrigem = infoVeiculos.ChassiPaisOrigem;
			item.GuiaImportacao = infoVeiculos.GuiaImportacao;
			item.DtaGuiaImportacao = infoVeiculos.DtaGuiaImportacao;
			item.DocImportacao = infoVeiculos.DocImportacao;
			item.DtaImportacao = infoVeiculos.DtaImportacao;
			item.DesVeiculo = infoVeiculos.DesVeiculo;
			item.Reservado = infoVeiculos.Reservado;
			item.FpJuros1 = infoVeiculos.FpJuros1;
			item.FpDias1 = infoVeiculos.FpDias1;
			item.FpJuros2 = infoVeiculos.FpJuros2;
			item.FpDias2 = infoVeiculos.FpDias2;
			item.FpJuros3 = infoVeiculos.FpJuros3;
			item.FpDias3 = infoVeiculos.FpDias3;
			item.FpJuros4 = infoVeiculos.FpJuros4;
			item.FpDias4 = infoVeiculos.FpDias4;
			item.FpJuros5 = infoVeiculos.FpJuros5;
			item.FpDias5 = infoVeiculos.FpDias5;
			item.RodadoTraseiro = infoVeiculos.RodadoTraseiro;
			item.RodadoDianteiro = infoVeiculos.RodadoDianteiro;
			item.SerieEixoDianteiro = infoVeiculos.SerieEixoDianteiro;
			item.SerieEixoTraseiro = infoVeiculos.SerieEixoTraseiro;
			item.SerieEixoTransmissao = infoVeiculos.SerieEixoTransmissao;
			item.TipoTracao = infoVeiculos.TipoTracao;
			model.DataCompra = infoVeiculos.DtaCompraFabrica;
			// Captured before DtaEntrada changes, so the document date keeps the original entry
			// date.
			model.DataDocumento = model.DtaEntrada;
			if (infoOperacao.SubtipoTransacao == 'D' || infoOperacao.SubtipoTransacao == 'S')
			{
				model.DtaEntrada = DateTime.Now;
			}
			else
			{
				model.DtaEntrada = infoVeiculos.DtaEntrada;
			}
			model.DataInicio = infoVeiculos.DtaInicioCorrecao;
			model.DataFim = infoVeiculos.DtaFimCorrecao;
			// Final purchase value is total minus optionals, e.g. 50000 - 2500 = 47500.
			item.ValCompraVeiculo = item.ValTotal - item.ValOpcionais;
		}
		
		/// <summary>
		/// Copies equipment, plate, registration and import-clearance details onto the item.
		/// Equipment fields are copied unconditionally, while plate, doors, version, CRV, location,
		/// mileage and power overwrite the item only when the source is non-null, so values already
		/// on the item survive gaps in the stored data.
		/// </summary>
		private void DefinirInformacoesAdicionais(VeiculosNota item, ImportaVeiculoParaEstornoNotaResult infoVeiculos, string marcaRevenda, OperacaoRecebimentoVeiculoModel infoOperacao)
		{
			// Repeats the "TOYO" internal-colour rule used in DefinirInformacoesVeiculo, so the
			// colour is set whichever of these methods runs.
			if (marcaRevenda == "TOYO" && !string.IsNullOrEmpty(infoVeiculos.CorInterna))
			{
				item.CorInterna = infoVeiculos.CorInterna;
			}
			item.EqControlador = infoVeiculos.EqControlador;
			item.EqTransferencia = infoVeiculos.EqTransferencia;
			item.EqTurbo = infoVeiculos.EqTurbo;
			item.EqPotenciaRpm = infoVeiculos.EqPotenciaRpm;
			item.EqBombaInjetora = infoVeiculos.EqBombaInjetora;
			item.EqSoCpl = infoVeiculos.EqSoCpl;
			item.EqSerieGerador = infoVeiculos.EqSerieGerador;
			item.EqPotenciaTensao = infoVeiculos.EqPotenciaTensao;
			item.EqRegimeOperacao = infoVeiculos.EqRegimeOperacao;
			item.EqGarantia = infoVeiculos.EqGarantia;
			item.EqStartup = infoVeiculos.EqStartup;
			item.EqFiltroAr = infoVeiculos.EqFiltroAr;
			item.EqFiltroLubrificante = infoVeiculos.EqFiltroLubrificante;
			item.EqFiltroCombustivel = infoVeiculos.EqFiltroCombustivel;
			item.EqFiltroDagua = infoVeiculos.EqFiltroDagua;
			item.EqEntregaStartup = infoVeiculos.EqEntregaStartup;
			item.EqSerieModelo = infoVeiculos.EqSerieModelo;
			item.EqMotor = infoVeiculos.EqMotor;
			if (infoVeiculos.Placa != null)
			{
				item.PlacaVeiculo = infoVeiculos.Placa;
			}
			if (infoVeiculos.CepPlaca != null)
			{
				item.CepPlaca = infoVeiculos.CepPlaca;
			}
			if (infoVeiculos.Portas != null)
			{
				item.PortasVeiculo = infoVeiculos.Portas;
			}
			if (infoVeiculos.Versao != null)
			{
				item.VersaoVeiculo = infoVeiculos.Versao;
			}
			if (infoVeiculos.Motorizacao != null)
			{
				item.MotorizacaoVeiculo = infoVeiculos.Motorizacao;
			}
			// Guarded by the null check, so the cast from the nullable number to int only runs
			// when a value exists.
			if (infoVeiculos.NroCrv != null)
			{
				item.CRV = (int)infoVeiculos.NroCrv;
			}
			if (infoVeiculos.Localizacao != null)
			{
				item.LocalizacaoVeiculo = infoVeiculos.Localizacao;
			}
			if (infoVeiculos.Quilometragem != null)
			{
				item.QuilometragemVeiculo = infoVeiculos.Quilometragem;
			}
			if (infoVeiculos.PotenciaMotor != null)
			{
				item.PotenciaMotorVeiculo = infoVeiculos.PotenciaMotor;
			}
			// Subtype 'S' clears the previous situation and origin dealer; other subtypes preserve
			// the vehicle's current situation and origin as the "previous" values.
			if (infoOperacao.SubtipoTransacao == 'S')
			{
				item.SituacaoAnterior = null;
				item.RevendaOrigemAnterior = null;
			}
			else
			{
				item.SituacaoAnterior = infoVeiculos.Situacao;
				item.RevendaOrigemAnterior = infoVeiculos.RevendaOrigem;

            }
            // A vendor code of 0 is treated as no vendor, leaving the item's selection unchanged.
            if (infoVeiculos.VendedorVeiculo != 0)
            {
				item.ComboBoxVendedor = infoVeiculos.VendedorVeiculo;
			}
			item.MunicipioDesembaraco = infoVeiculos.MunicipioDesembaraco;
			item.UfDesembaraco = infoVeiculos.UfDesembaraco;
			item.CodExportador = infoVeiculos.CodExportador;
			item.NfeNumeroAdicao = infoVeiculos.NfeNumeroAdicao;
			item.NfeSeqAdicao = infoVeiculos.NfeSeqAdicao;
			item.TipoRenavam = infoVeiculos.TipoRenavam;
			item.EspecieRenavam = infoVeiculos.EspecieRenavam;
			item.ModeloRenavam = infoVeiculos.ModeloRenavam;
			item.CodigoFci = infoVeiculos.CodigoFci;
			item.DtaProducao = infoVeiculos.DtaProducao;
			// Only subtype 'T' with a strictly positive dealer price sets the resale price; zero
			// or negative prices leave it unchanged.
			if (infoOperacao.SubtipoTransacao == 'T')
			{
				if (infoVeiculos.PrecoConcessionaria > 0)
				{
					item.PrecoRevenda = infoVeiculos.PrecoConcessionaria;
				}
			}
		}

		/// <summary>
		/// Sets e-commerce fields, but only for brand "NISS"; for any other brand the item is left
		/// untouched.
		/// </summary>
		private void DefinirInformacoesEcommerce(VeiculosNota item, bool utilizaEcommerceDrabetix, string marcaRevenda, int empresa)
		{
			if (marcaRevenda == "NISS")
			{
				if (utilizaEcommerceDrabetix)
				{
					// New vehicles ('N') get a looked-up price; any other value shows the label
					// with no price.
					if (item.NovoUsadoVeiculo == 'N')
					{
						item.LblPrecoEcommerceDrabetix = true;
						var veiModulo = new VeiVeiculoModulo();
						// The price is looked up by company and item.Veiculo, which may be null
						// for subtype 'S' without storage.
						decimal? precoEcommerce = veiModulo.GetPrecoECommerceVeiculo(empresa, item.Veiculo);
						// Comparing a nullable decimal with 0 is false for null, so a null, zero
						// or negative price all end with PrecoEcommerce set to null.
						if (precoEcommerce > 0)
						{
							item.PrecoEcommerce = precoEcommerce;
						}
						else
						{
							item.PrecoEcommerce = null;
						}
					}
					else
					{
						item.LblPrecoEcommerceDrabetix = true;
						item.PrecoEcommerce = null;
					}
				}

				// Marked available for e-commerce for every "NISS" item, regardless of the
				// e-commerce flag or new/used status.
				item.DisponivelEcommerce = 'S';
			}
		}
	}
}
