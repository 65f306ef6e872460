/*
 * Models rows and inputs for a 24-week parts stock sheet. Each row holds one product's demand for
 * each of 24 weeks plus summary figures, and a copy constructor clones a row field by field. The
 * filter class bundles sheet type, empresa, revenda and a week period, and it can only be built
 * with all four. A separate type ties an anoSemana label to a demand value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyPlanilhaPecasEstoque24SemanasModel
    {
        public int sequencia { get; set; }

        public string produto { get; set; }

        public string descrProdut { get; set; }

        public string icc { get; set; }

        /// <summary>
        /// There is one decimal per week, numbered 1 to 24. The copy constructor copies each of
        /// them, so any new week property needs a matching line there.
        /// </summary>
        public decimal semanaN1 { get; set; }
        public decimal semanaN2 { get; set; }
        public decimal semanaN3 { get; set; }
        public decimal semanaN4 { get; set; }
        public decimal semanaN5 { get; set; }
        public decimal semanaN6 { get; set; }
        public decimal semanaN7 { get; set; }
        public decimal semanaN8 { get; set; }
        public decimal semanaN9 { get; set; }
        public decimal semanaN10 { get; set; }
        public decimal semanaN11 { get; set; }
        public decimal semanaN12 { get; set; }
        public decimal semanaN13 { get; set; }
        public decimal semanaN14 { get; set; }
        public decimal semanaN15 { get; set; }
        public decimal semanaN16 { get; set; }
        public decimal semanaN17 { get; set; }
        public decimal semanaN18 { get; set; }
        public decimal semanaN19 { get; set; }
        public decimal semanaN20 { get; set; }
        public decimal semanaN21 { get; set; }
        public decimal semanaN22 { get; set; }
        public decimal semanaN23 { get; set; }
        public decimal semanaN24 { get; set; }

        public decimal demMaxima { get; set; }

        public decimal demMedia { get; set; }

        public decimal ssdmFator { get; set; }

        public decimal ssdmDias { get; set; }

        public decimal mad { get; set; }

        public decimal demandaTotal { get; set; }

        public ToyPlanilhaPecasEstoque24SemanasModel()
        {
        }

        /// <summary>
        /// Copies every property from the source, value by value. Decimals and strings can't be
        /// changed in place, so the copy shares nothing mutable with the source. A null source
        /// throws NullReferenceException on the first read.
        /// </summary>
        public ToyPlanilhaPecasEstoque24SemanasModel(ToyPlanilhaPecasEstoque24SemanasModel pecasEstoque24Semanas)
        {
            sequencia = pecasEstoque24Semanas.sequencia;
            produto = pecasEstoque24Semanas.produto;
            descrProdut = pecasEstoque24Semanas.descrProdut;
            icc = pecasEstoque24Semanas.icc;
            semanaN1 = pecasEstoque24Semanas.semanaN1;
            semanaN3 = pecasEstoque24Semanas.semanaN3;
            semanaN2 = pecasEstoque24Semanas.semanaN2;
            semanaN4 = pecasEstoque24Semanas.semanaN4;
            semanaN5 = pecasEstoque24Semanas.semanaN5;
            semanaN6 = pecasEstoque24Semanas.semanaN6;
            semanaN7 = pecasEstoque24Semanas.semanaN7;
            semanaN8 = pecasEstoque24Semanas.semanaN8;
            semanaN9 = pecasEstoque24Semanas.semanaN9;
            semanaN10 = pecasEstoque24Semanas.semanaN10;
            semanaN11 = pecasEstoque24Semanas.semanaN11;
            semanaN12 = pecasEstoque24Semanas.semanaN12;
            semanaN13 = pecasEstoque24Semanas.semanaN13;
            semanaN14 = pecasEstoque24Semanas.semanaN14;
            semanaN15 = pecasEstoque24Semanas.semanaN15;
            semanaN16 = pecasEstoque24Semanas.semanaN16;
            semanaN17 = pecasEstoque24Semanas.semanaN17;
            semanaN18 = pecasEstoque24Semanas.semanaN18;
            semanaN19 = pecasEstoque24Semanas.semanaN19;
            semanaN20 = pecasEstoque24Semanas.semanaN20;
            semanaN21 = pecasEstoque24Semanas.semanaN21;
            semanaN22 = pecasEstoque24Semanas.semanaN22;
            semanaN23 = pecasEstoque24Semanas.semanaN23;
            semanaN24 = pecasEstoque24Semanas.semanaN24;
            demMaxima = pecasEstoque24Semanas.demMaxima;
            demMedia= pecasEstoque24Semanas.demMedia;
            ssdmFator = pecasEstoque24Semanas.ssdmFator;
            ssdmDias = pecasEstoque24Semanas.ssdmDias;
            mad = pecasEstoque24Semanas.mad;
            demandaTotal = pecasEstoque24Semanas.demandaTotal;
        }
    }

    public class ToyPlanilhaPecasEstoque24SemanasFiltros
    {
        /// <summary>
        /// These properties are non-nullable value types, so [Required] is always satisfied. An
        /// unset value is simply the default, such as 0 or the first enum member.
        /// </summary>
        [Required]
        public TipoPlanilha tipoPlanilha { get; set; }

        [Required]
        public int empresa { get; set; }

        [Required]
        public int revenda { get; set; }

        [Required]
        public PeriodoSemanas periodoSemanas { get; set; }
        /// <summary>
        /// With no explicit numbers, members take 0 to 3 in declaration order, so simples is 0 and
        /// semiCompleta is 3. Inserting or reordering members shifts the numbers of those that
        /// follow.
        /// </summary>
        public enum TipoPlanilha
        {
            simples,
            mad,
            completa,
            // codes made out: no file shows them; set to the database's values
            semiCompleta
        }

        /// <summary>
        /// This is the only constructor, so every instance carries all four values set by the
        /// caller.
        /// </summary>
        public ToyPlanilhaPecasEstoque24SemanasFiltros(TipoPlanilha tipoPlanilha, int empresa , int revenda, PeriodoSemanas periodoSemanas)
        {
            this.tipoPlanilha = tipoPlanilha;
            this.empresa = empresa;
            this.revenda = revenda;
            this.periodoSemanas = periodoSemanas;
        }
    }

    /// <summary>
    /// Pairs an anoSemana label with its demand. Like the filter class, it has no parameterless
    /// constructor.
    /// </summary>
    public class PecasEstoque24SemanasDemanda
    {
        public PecasEstoque24SemanasDemanda(string anoSemana, decimal demanda) 
        { 
            this.anoSemana = anoSemana;
            this.demanda = demanda;
        }
        
        /// <summary>
        /// On a string, [Required] rejects null and, by default, an empty string. On the decimal
        /// below it cannot fail.
        /// </summary>
        [Required]
        public string anoSemana { get; set; }
        
        [Required]
        public decimal demanda { get; set; }
    }
}
