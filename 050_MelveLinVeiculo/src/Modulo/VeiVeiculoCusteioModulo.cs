/*
 * Reads a vehicle's current cost formula lines from VEI_VEICULO_CUSTEIO, joined with their formula
 * line definitions, into VeiculoFormulaCusteioModel objects. The column list and aliases match the
 * proposal history listing, so both results map to the same model. The live table read here is
 * also the source that the history module copies into its per-proposal snapshot.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;

namespace MelveLin.Veiculo.Modulo;

public class VeiVeiculoCusteioModulo : BaseModulo
{
  /// <summary>
  /// Retorna lista de fórmulas vinculadas a este veículo.
  /// </summary>
  /// <param name="empresa">Empresa do veículo.</param>
  /// <param name="veiculo">Código do veículo.</param>
  /// <returns>Lista de objetos VeiculoFormulaCusteioModel referentes a este veículo.</returns>
  public List<VeiculoFormulaCusteioModel> ListarVeiculoFormulaCusteio(int empresa, string veiculo)
  {
    // The rows are matched by company and vehicle only, with no dealership filter. Lines whose
    // formula line is inactive (status other than A) or missing are dropped by the inner join.
    // Sequencia counts the kept rows from 1 in description order, but the result itself has no
    // ORDER BY.
    string sql = @"SELECT ROW_NUMBER() OVER(ORDER BY DES_LINHA_FORMULA) AS Sequencia,
                                       VC.FORMULA Formula, 
                                       VC.LINHA_FORMULA LinhaFormula, 
                                       VC.VAL_HISTORICO ValHistorico, 
                                       VC.VAL_PRESENTE ValPresente, 
                                       FL.DES_LINHA_FORMULA Descricao, 
                                       FL.CUSTO_TOTAL CustoTotal, 
                                       FL.LUCRO_BRUTO LucroBruto, 
                                       FL.MARGEM_CONTRIBUICAO MargemContribuicao, 
                                       FL.PRECO_VISTA PrecoVista, 
									   VC.PERCENTUAL Percentual, 
									   FL.VALOR_FIXO ValorFixo, 
									   FL.REFERENCIA Referencia, 
									   FL.CONSIDERAR_DEFLACAO ConsiderarDeflacao, 
									   FL.INCIDENCIA Incidencia, 
									   FL.INDICE Indice, 
									   FL.STATUS Status, 
									   FL.TIPO Tipo, 
									   FL.DIAS_ADICIONAIS_VENDA DiasAdicionaisVenda, 
									   FL.GERAR_TITULO_PARA_FI GerarTituloParaFi,  
									   FL.TIPO_RETORNO TipoRetorno 
                                  FROM VEI_VEICULO_CUSTEIO VC 
                                 INNER JOIN VEI_FORMULA_LINHA FL ON (VC.EMPRESA = FL.EMPRESA 
                                                                     AND VC.FORMULA = FL.FORMULA 
                                                                     AND VC.LINHA_FORMULA = FL.LINHA_FORMULA 
                                                                     AND FL.STATUS = 'A') 
                                 WHERE VC.EMPRESA  = :empresa 
                                   AND VC.VEICULO  = :veiculo";

    return DbContext.ObterLista<VeiculoFormulaCusteioModel>(sql, new { empresa, veiculo });
  }
}
