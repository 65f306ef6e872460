/*
 * Works out which manufacturer bonuses apply to one vehicle and reports them in the form selected
 * by pfTipo. BuscaDadosBonus loads the vehicle's optional items and production date by chassis. It
 * fetches the candidate bonuses for the model, purchase and sale dates, empresa and production
 * date, optionally narrowed to one bonus group. Each bonus row then passes through successive
 * filters: years, date windows, doors, required and excluded optionals, packages, editions, and
 * the vehicle's origin dealer. Surviving rows are summed, or their notice numbers or data are
 * collected. BuscaValorBonus and BuscaComunicadoBonus are thin wrappers that call it with a type
 * and convert the resulting text with ToFloat.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculo;
using MelveLin.Oficina.Modulo;

namespace MelveLin.VeiculoCompartilhado
{
    public class VeiCompartilhado : BaseModulo, IVeiCompartilhado
    {
        /// <summary>
        /// pfTipo selects the output: 1 is the summed VAL_BONUS, 2 the first notice number, 3 all
        /// notice numbers joined by line feeds, 4 the bonus data records. Any other value yields
        /// "".
        /// </summary>
        public string BuscaDadosBonus(
            string pfVeiculo,
            string pfChassi,
            string pfModelo,
            string pfEdicao,
            string pfPacote,
            string pfDataCompra,
            string pfDataVenda,
            int pfEmpresa,
            int pfAnoFab,
            int pfAnoMod,
            int pfPortas,
            string pfBonus,
            int pfTipo

        )
        {
            String lRetorno = "";
            double lTotal = 0;
            bool lAdd;
            Int32 lQtdEPMod;
            Int32 lQtdEPVei;
            String lRetornar;
            // The vehicle's optional items (OPCIONAL column) for this chassis and model. They are
            // reused by every Locate check against bonus requirements below.
            List<IDictionary<string, Object>> ofiFichaSeguimentoListModel = new OfiFichaSeguimentoModulo().SQL_BuscaOpcionais_OfiFichaSeguimento(pfChassi, pfModelo);
            var funcoesGerais = new Geral.FuncoesGerais();
            // O campo no sql é de entrada de produto e não Modelo (a query ja faz igual ao que tinha no Delphi)
            DateTime? lDtaProducao = this.DbContext.ExecuteScalar<DateTime?>(@"select DTA_PRODUCAO 
                      from OFI_FICHA_SEGUIMENTO 
                       where CHASSI = :Chassi ", new { Chassi = pfChassi });
            // A vehicle without a production date gets a fixed early date, so the
            // production-window checks still compare against a value. Any bonus with a
            // DTA_PRODUCAO_INICIO then excludes it.
            if(lDtaProducao == null)
            {
                lDtaProducao = new DateTime(1899, 12, 30);
            }
            var vSQL_BuscaBonus_VeiBonus = new VeiBonus().SQL_BuscaBonus_VeiBonus(pfModelo, pfDataCompra, pfDataVenda, pfEmpresa, (DateTime)lDtaProducao);
            // Quotes are doubled for the DataTable filter syntax. Example: group A'B filters on
            // GRUPO_BONUS = 'A''B'. A null pfBonus differs from "", so it filters on an empty
            // group instead of taking every row.
            var lBonus = pfBonus != "" ?
                vSQL_BuscaBonus_VeiBonus.Tables[0].Select("GRUPO_BONUS = '" + pfBonus?.Replace("'", "''") + "'") :
                vSQL_BuscaBonus_VeiBonus.Tables[0].Select();
            foreach (DataRow row in lBonus)
            {
                // A row starts eligible and any failed check clears lAdd. The checks below all run
                // even after one fails, and an empty column means no restriction on that
                // criterion.
                lAdd = true;
                if (
                    (row["ANO_FABRICACAO"].ToString() != String.Empty) &&
                    (row["ANO_FABRICACAO"].ToString().ToInt() != pfAnoFab)
                   )
                {
                    lAdd = false;
                }
                if (
                   (row["ANO_MODELO"].ToString() != String.Empty) &&
                   (row["ANO_MODELO"].ToString().ToInt() != pfAnoMod)
                  )
                {
                    lAdd = false;
                }
                // Date windows are inclusive. Example: a purchase on the start date passes,
                // because only a start later than pfDataCompra excludes the row.
                if (
                    (row["DTA_COMPRA_INICIO"].ToString() != String.Empty) &&
                    (row["DTA_COMPRA_INICIO"].ToString().ToDateTime() > pfDataCompra.ToDateTime())
                   )
                {
                    lAdd = false;
                }
                if (
                    (row["DTA_COMPRA_FIM"].ToString() != String.Empty) &&
                    (row["DTA_COMPRA_FIM"].ToString().ToDateTime() < pfDataCompra.ToDateTime())
                   )
                {
                    lAdd = false;
                }
                if (
                    (row["DTA_VENDA_INICIO"].ToString() != String.Empty) &&
                    (row["DTA_VENDA_INICIO"].ToString().ToDateTime() > pfDataVenda.ToDateTime())
                   )
                {
                    lAdd = false;
                }
                if (
                    (row["DTA_VENDA_FIM"].ToString() != String.Empty) &&
                    (row["DTA_VENDA_FIM"].ToString().ToDateTime() < pfDataVenda.ToDateTime())
                   )
                {
                    lAdd = false;
                }
                if (
                    (row["DTA_PRODUCAO_INICIO"].ToString() != String.Empty) &&
                    (row["DTA_PRODUCAO_INICIO"].ToString().ToDateTime() > lDtaProducao)
                   )
                {
                    lAdd = false;
                }
                if (
                    (row["DTA_PRODUCAO_FIM"].ToString() != String.Empty) &&
                    (row["DTA_PRODUCAO_FIM"].ToString().ToDateTime() < lDtaProducao)
                   )
                {
                    lAdd = false;
                }
                if (
                    (row["PORTAS"].ToString() != String.Empty) &&
                    (row["PORTAS"].ToString().ToInt() != pfPortas)
                   )
                {
                    lAdd = false;
                }

                if (lAdd)
                {
                    // With VALIDA_TOD_OPC "N" or empty, each optional the bonus requires must be
                    // on the vehicle, and extra vehicle optionals are allowed. A bonus with no
                    // listed optionals imposes nothing here.
                    if ((row["VALIDA_TOD_OPC"].ToString() == "N") ||
                        (String.IsNullOrEmpty(row["VALIDA_TOD_OPC"].ToString()))
                       )
                    {
                        var tSql = new VeiBonusOpcionalModulo().SQL_BuscaOpcionais_VeiBonusOpcional(pfModelo, pfEmpresa, row["BONUS"].ToString().ToInt());
                        if (tSql != null && tSql.Count > 0)
                        {
                            foreach (var item in tSql)
                            {
                                if (!CNPUtils.Locate("OPCIONAL", ofiFichaSeguimentoListModel, item["OPCIONAL"]?.ToString()))
                                {
                                    lAdd = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the sets must match exactly. Example: bonus A,B and vehicle
                        // A,B,C fails because C is not in the bonus list. Vehicle A alone fails
                        // because the counts are 1 against 2.
                        lQtdEPMod = 0;
                        var tSql = new VeiBonusOpcionalModulo().SQL_BuscaOpcionais_VeiBonusOpcional(pfModelo, pfEmpresa, row["BONUS"].ToString().ToInt());
                        if (tSql != null && tSql.Count > 0)
                        {
                            foreach (var item in tSql)
                            {
                                lQtdEPMod++;
                            }
                        }
                        lQtdEPVei = 0;
                        if (ofiFichaSeguimentoListModel != null && ofiFichaSeguimentoListModel.Count > 0)
                        {
                            foreach (var item in ofiFichaSeguimentoListModel)
                            {
                                if (!CNPUtils.Locate("OPCIONAL", tSql, item["OPCIONAL"].ToString()))
                                {
                                    lAdd = false;
                                }
                                lQtdEPVei++;
                            }
                            if (lQtdEPVei != lQtdEPMod)
                            {
                                lAdd = false;
                            }
                        }
                        else
                        {
                            // In exact-match mode, a vehicle with no optionals never qualifies.
                            lAdd = false;
                        }
                    }
                    if (lAdd)
                    {
                        // Excluded optionals: the bonus is dropped if the vehicle has any one of
                        // them.
                        var vSQL_BuscaOpcionais_VeiBonusOpcionalSem = new VeiBonusOpcionalSemModulo().SQL_BuscaOpcionais_VeiBonusOpcionalSem(pfModelo, pfEmpresa, row["BONUS"].ToString().ToInt());
                        if (vSQL_BuscaOpcionais_VeiBonusOpcionalSem != null && vSQL_BuscaOpcionais_VeiBonusOpcionalSem.Count > 0)
                        {
                            foreach (var item in vSQL_BuscaOpcionais_VeiBonusOpcionalSem)
                            {
                                if (CNPUtils.Locate("OPCIONAL", ofiFichaSeguimentoListModel, item["OPCIONAL"].ToString()))
                                {
                                    lAdd = false;
                                }
                            }
                        }
                    }
                }
                if (lAdd)
                {
                    // An empty package list accepts any pfPacote. A non-empty list must contain
                    // it, and the edition check below follows the same rule.
                    var vSQL_BuscaOpcionais_VeiBonusPacote = new VeiBonusPacoteModulo().SQL_BuscaOpcionais_VeiBonusPacote(pfEmpresa, row["BONUS"].ToString().ToInt());
                    if (
                        (vSQL_BuscaOpcionais_VeiBonusPacote != null && vSQL_BuscaOpcionais_VeiBonusPacote.Count > 0) &&
                        (!CNPUtils.Locate("PACOTE", vSQL_BuscaOpcionais_VeiBonusPacote, pfPacote))
                       )
                    {
                        lAdd = false;
                    }
                }
                if (lAdd)
                {
                    var vSQL_BuscaOpcionais_VeiBonusEdicao = new VeiBonusEdicaoModulo().SQL_BuscaOpcionais_VeiBonusEdicao(pfEmpresa, row["BONUS"].ToString().ToInt());
                    if (
                        (vSQL_BuscaOpcionais_VeiBonusEdicao != null && vSQL_BuscaOpcionais_VeiBonusEdicao.Count > 0) &&
                        (!CNPUtils.Locate("EDICAO", vSQL_BuscaOpcionais_VeiBonusEdicao, pfEdicao))
                       )
                    {
                        lAdd = false;
                    }
                }
                if (lAdd)
                {
                    // The vehicle must exist for this empresa. Its REVENDA_ORIGEM is compared only
                    // when the bonus lists dealers.
                    var vVeiculo = new VeiVeiculoModulo().SQL_BuscaRevendaOrigem_VeiVeiculo(pfVeiculo, pfEmpresa);
                    if (vVeiculo == null)
                    {
                        lAdd = false;
                    }
                    if (lAdd)
                    {
                        var vRevendas = new VeiBonusRevendaModulo().SQL_BuscaRevendaOrigem_VeiBonusRevenda(pfEmpresa, row["BONUS"].ToString().ToInt());
                        if (
                            (vRevendas != null && vRevendas.Count > 0) &&
                            (!CNPUtils.Locate("REVENDA", vRevendas, vVeiculo["REVENDA_ORIGEM"].ToString()))
                           )
                        {
                            lAdd = false;
                        }
                    }
                }
                if (lAdd)
                {
                    if (pfTipo == 1)// Retornar valor          
                    {
                        lTotal = lTotal + row["VAL_BONUS"].ToString().ToFloat();
                    }
                    else if (pfTipo == 2) // Retornar número do 1º comunicado encontrado       
                    {
                        // Takes the first match whose notice number is non-empty. Example: matches
                        // with "", "C7" and "C9" give "C7", since the loop breaks when the third
                        // match arrives.
                        if (lRetorno != "")
                        {
                            break;
                        }
                        lRetorno = row["NRO_COMUNICADO"].ToString();
                    }
                    else if (pfTipo == 3) // Retornar todos os número de comunicado encontrado, separado por \n       
                    {
                        if (row["NRO_COMUNICADO"] != null)// tem registro
                        {
                            if (lRetorno == "")
                            {
                                lRetorno = row["NRO_COMUNICADO"].ToString();
                            }
                            else
                            {
                                // Character 10 is a line feed. Example: C1 and C2 give "C1\nC2".
                                lRetorno = lRetorno + Convert.ToChar(10) + row["NRO_COMUNICADO"].ToString();
                            }
                        }
                    }
                    else if (pfTipo == 4)// Retornar os dados do bônus
                    {
                        // Each record is BONUS;GRUPO_BONUS;NRO_COMUNICADO;value and ends with §.
                        // The value is formatted with two decimals in the current culture, so 1500
                        // becomes "1500.00" or "1500,00" depending on that culture.
                        lRetorno = lRetorno +
                                   row["BONUS"].ToString() + ";" + row["GRUPO_BONUS"].ToString() + ";" + row["NRO_COMUNICADO"].ToString() + ";" + row["VAL_BONUS"].ToString().ToFloat().ToString("#0.00") + "§";
                    }
                }
            }
            if (pfTipo == 1)
            {
                // With no matching rows this is "0". Otherwise the sum is converted with the
                // current culture's number format.
                lRetornar = lTotal.ToString();
            }
            else
            {
                lRetornar = lRetorno;
            }
            return lRetornar;
        }

        /// <summary>
        /// Returns the bonus total (type 1) as a float. An empty pfBonus considers every bonus
        /// group.
        /// </summary>
        public float BuscaValorBonus(
           string pfVeiculo,
           string pfChassi,
           string pfModelo,
           string pfEdicao,
           string pfPacote,
           string pfDataCompra,
           string pfDataVenda,
           int pfEmpresa,
           int pfAnoFab,
           int pfAnoMod,
           int pfPortas,
           string pfBonus = ""

        )
        {
            return (float)BuscaDadosBonus(
                pfVeiculo,
                pfChassi,
                pfModelo,
                pfEdicao,
                pfPacote,
                pfDataCompra,
                pfDataVenda,
                pfEmpresa,
                pfAnoFab,
                pfAnoMod,
                pfPortas,
                pfBonus,
                1
            ).ToFloat();
        }

        /// <summary>
        /// Runs BuscaDadosBonus with the caller's pfTipo and converts the text through ToFloat. The
        /// returned float therefore reflects the notice or data text only as far as ToFloat reads
        /// it as a number.
        /// </summary>
        public float BuscaComunicadoBonus(
            string pfVeiculo,
            string pfChassi,
            string pfModelo,
            string pfEdicao,
            string pfPacote,
            string pfDataCompra,
            string pfDataVenda,
            int pfEmpresa,
            int pfAnoFab,
            int pfAnoMod,
            int pfPortas,
            string pfBonus,
            int pfTipo

        )
        {
            return (float)BuscaDadosBonus(
                pfVeiculo,
                pfChassi,
                pfModelo,
                pfEdicao,
                pfPacote,
                pfDataCompra,
                pfDataVenda,
                pfEmpresa,
                pfAnoFab,
                pfAnoMod,
                pfPortas,
                pfBonus,
                pfTipo
            ).ToFloat();
        }
    }
}
