/*
 * Keeps a per-proposal snapshot of a vehicle's cost formula lines in
 * VEI_VEICULO_CUSTEIO_HISTORICO. DeleteCusteio removes a proposal's snapshot rows. InsertCusteio
 * copies the vehicle's current VEI_VEICULO_CUSTEIO rows, stamping them with the proposal key and a
 * timestamp. Both take the caller's transaction, so a caller can replace a snapshot by deleting
 * and then inserting in the same transaction. ListarVeiculoFormulaCusteio reads the snapshot back,
 * joined with active formula lines, in the same shape the live-cost listing uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;

namespace MelveLin.Veiculo.Modulo;

public class VeiVeiculoCusteioHistoricoModulo : BaseModulo
{
  public VeiVeiculoCusteioHistoricoModulo() : this(null) { }
  public VeiVeiculoCusteioHistoricoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

  public void DeleteCusteio(int empresa, int revenda, int proposta, IDbTransaction conexao)
  {

    string sql = @"DELETE FROM VEI_VEICULO_CUSTEIO_HISTORICO
                             WHERE EMPRESA  = :empresa
                               AND REVENDA  = :revenda
                               AND PROPOSTA = :proposta";

    DbContext.Execute(sql, new { empresa, revenda, proposta }, conexao);
  }

  public void InsertCusteio(int empresa, int revenda, int proposta, string veiculo, IDbTransaction conexao)
  {
    // The time is taken once, so every row copied in this call gets the same DTA_CUSTO, in UTC.
    DateTime agora = DateTime.UtcNow;
    // The source rows are filtered only by company and vehicle, not by dealership. The revenda
    // parameter is written into each copy, and nothing from the source table checks it.
    string sql = @"insert into VEI_VEICULO_CUSTEIO_HISTORICO 
                                  (EMPRESA, REVENDA, PROPOSTA, FORMULA, LINHA_FORMULA, VEICULO,
                                   VAL_HISTORICO, VAL_PRESENTE, PERCENTUAL, CLIENTE_FI, DTA_CUSTO) 
                                 select :empresa,:revenda,:proposta, FORMULA, LINHA_FORMULA, VEICULO, VAL_HISTORICO, VAL_PRESENTE, PERCENTUAL, CLIENTE_FI, 
                                                          :agora
                                             from VEI_VEICULO_CUSTEIO 
                                             where EMPRESA = :empresa
                                               and VEICULO = :veiculo
                                    ";

    DbContext.Execute(sql, new { empresa, revenda, proposta, agora, veiculo }, conexao);
  }

  /// <summary>
  /// Retorna lista de fórmulas do histórico de custeio vinculadas a esta proposta.
  /// </summary>
  /// <param name="empresa">Empresa da proposta.</param>
  /// <param name="revenda">Revenda da proposta.</param>
  /// <param name="proposta">Código da proposta.</param>
  /// <returns>Lista de objetos VeiculoFormulaCusteioModel referentes a esta proposta.</returns>
  public List<VeiculoFormulaCusteioModel> ListarVeiculoFormulaCusteio(
    int empresa, int revenda, int proposta
  )
  {
    // The inner join drops snapshot lines whose formula line is missing or has a status other than
    // A. Sequencia numbers the remaining rows from 1 in description order. The outer query has no
    // ORDER BY, so the list order is not guaranteed to follow Sequencia.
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
                                  FROM VEI_VEICULO_CUSTEIO_HISTORICO VC 
                                 INNER JOIN VEI_FORMULA_LINHA FL ON (VC.EMPRESA = FL.EMPRESA 
                                                                     AND VC.FORMULA = FL.FORMULA 
                                                                     AND VC.LINHA_FORMULA = FL.LINHA_FORMULA
                                                                     AND FL.STATUS = 'A') 
                                 WHERE VC.EMPRESA  = :empresa 
                                   AND VC.REVENDA  = :revenda 
                                   AND VC.PROPOSTA = :proposta";

    return DbContext.ObterLista<VeiculoFormulaCusteioModel>(sql, new { empresa, revenda, proposta });
  }
}
