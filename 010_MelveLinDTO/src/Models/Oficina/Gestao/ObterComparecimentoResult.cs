using MelveLin.DTO.Models.CRM;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class ObterComparecimentoResult
    {
        /// <summary>
        /// Ano1..Ano5Ouais hold the vehicle age in years (1 to 5): the caller casts the age straight to this enum.
        /// </summary>
        public enum TipoTotalizador
        {
            Ano1 = 1,
            Ano2 = 2,
            Ano3 = 3,
            Ano4 = 4,
            Ano5Ouais = 5,
            ContatoAgendado = 6,
            ContatoAberto = 7,
            AgendamentoCancelado = 8,
            Geral = 9,
            AgendamentoAberto = 10
        }

        public List<ItemContato> Items { get; set; } = new List<ItemContato>();

        /// <summary>
        /// Adds one item (id 9999999, "Resumo: Total") holding the sum of every item's day totals.
        /// </summary>
        public void GerarItemTotalizador(ObterComparecimentoRequest.EnumQuebraPerfil quebraPerfil, DateTime dataInicial, DateTime dataFinal)
        {
            var total = new ItemContato(9999999, "Resumo: Total", dataInicial, dataFinal);
            foreach (var item in Items)
            {
                foreach (var dia in item.Dias)
                {
                    foreach (var totalizador in dia.Totais)
                    {
                        for (int i = 0; i < totalizador.Value; i++)
                        {
                            total.TotalizarDia(dia.Dia, totalizador.Key);
                        }
                    }
                }
            }
            Items.Add(total);
        }

        public class ItemContato
        {
            public int Id { get; set; }
            public string Nome { get; set; }
            public List<DiaContato> Dias { get; set; } = new List<DiaContato>();
            public Dictionary<TipoTotalizador, int> Totais { get; set; } = new Dictionary<TipoTotalizador, int>();

            public ItemContato()
            { }

            /// <summary>
            /// One day slot for each day from dataInicial to dataFinal (a single month).
            /// </summary>
            public ItemContato(int id, string nome, DateTime dataInicial, DateTime dataFinal)
            {
                Id = id;
                Nome = nome;
                for (var data = dataInicial.Date; data <= dataFinal.Date; data = data.AddDays(1))
                {
                    Dias.Add(new DiaContato { Dia = data.Day });
                }
            }

            /// <summary>
            /// Counts one more of the given total on that day of the month and in the item's total.
            /// </summary>
            public void TotalizarDia(int dia, TipoTotalizador tipoTotalizador)
            {
                var diaContato = Dias.Find(d => d.Dia == dia);
                if (diaContato == null)
                {
                    diaContato = new DiaContato { Dia = dia };
                    Dias.Add(diaContato);
                }
                diaContato.Totais[tipoTotalizador] = diaContato.Totais.GetValueOrDefault(tipoTotalizador) + 1;
                Totais[tipoTotalizador] = Totais.GetValueOrDefault(tipoTotalizador) + 1;
            }
        }

        public class DiaContato
        {
            public int Dia { get; set; }
            public Dictionary<TipoTotalizador, int> Totais { get; set; } = new Dictionary<TipoTotalizador, int>();
        }
    }
}
