/*
 * Holds a set of sales, cost, count and profit figures keyed by departamento and desDepartamento,
 * as settable properties with no logic. Strings start null and numbers start at zero until a
 * caller fills them.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosDepartamentoModel
    {
        public string desDepartamento { get; set; }
        public int departamento { get; set; }
        public double vendaDia { get; set; }
        public double vendaMes { get; set; }
        public double custoDia { get; set; }
        public double custoMes { get; set; }
        public double rentabilidade { get; set; }
        public double rentabilidadePer { get; set; }
        public double vendaMa { get; set; }
        public double custoMa { get; set; }
        public double rentabilidadeMa { get; set; }
        /// <summary>
        /// quantidadeVda is a double, while quantidadeEstoque, quantidadeVdaMa and qtdeEstoqueTotal
        /// are ints. Arithmetic that mixes them produces a double.
        /// </summary>
        public double quantidadeVda { get; set; }
        public int quantidadeEstoque { get; set; }
        public double rentabilidadeMaPer { get; set; }
        public int quantidadeVdaMa { get; set; }
        public int qtdeEstoqueTotal { get; set; }
        /// <summary>
        /// rentabilidadeLiq, rentabilidadeLiqPer, rentabilidadeLiqMa and rentabilidadeLiqMaPer form
        /// a second set of four doubles, parallel to rentabilidade, rentabilidadePer,
        /// rentabilidadeMa and rentabilidadeMaPer.
        /// </summary>
        public double rentabilidadeLiq { get; set; }
        public double rentabilidadeLiqPer { get; set; }
        public double rentabilidadeLiqMa { get; set; }
        public double rentabilidadeLiqMaPer { get; set; }
        public double vendaMesPres { get; set; }
        public double vendaMaPres { get; set; }
        public double custoMesHist { get; set; }
        public double custoMesPres { get; set; }
        public double custoMaHist { get; set; }
        public double custoMaPres { get; set; }
        /// <summary>
        /// desDepartamentoOrd and _OrdemLinha are separate strings from desDepartamento, so sorting
        /// by them need not follow desDepartamento.
        /// </summary>
        public string desDepartamentoOrd { get; set; }
        public string _OrdemLinha { get; set; }
        public double cortesiaMes { get; set; }
        public double cortesiaMa { get; set; }
        public double vendaInternaMes { get; set; }
        public double vendaInternaMa { get; set; }
        /// <summary>
        /// From here to the end, twenty-four doubles form four groups of six: lucro, perLucro,
        /// lucro with _MA and perLucro with _MA. Each group holds the Per, Bruto and Gerencial
        /// names, and each name is split into H and P suffixes.
        /// </summary>
        public double lucroPerH { get; set; }
        public double lucroPerP { get; set; }
        public double lucroBrutoH { get; set; }
        public double lucroBrutoP { get; set; }
        public double lucroGerencialH { get; set; }
        public double lucroGerencialP { get; set; }
        public double perLucroPerH { get; set; }
        public double perLucroPerP { get; set; }
        public double perLucroBrutoH { get; set; }
        public double perLucroBrutoP { get; set; }
        public double perLucroGerencialH { get; set; }
        public double perLucroGerencialP { get; set; }
        public double lucroPerH_MA { get; set; }
        public double lucroPerP_MA { get; set; }
        public double lucroBrutoH_MA { get; set; }
        public double lucroBrutoP_MA { get; set; }
        public double lucroGerencialH_MA { get; set; }
        public double lucroGerencialP_MA { get; set; }
        public double perLucroPerH_MA { get; set; }
        public double perLucroPerP_MA { get; set; }
        public double perLucroBrutoH_MA { get; set; }
        public double perLucroBrutoP_MA { get; set; }
        public double perLucroGerencialH_MA { get; set; }
        public double perLucroGerencialP_MA { get; set; }

    }
}
