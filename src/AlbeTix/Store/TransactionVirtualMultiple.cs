/*
 * Runs a fixed array of virtual-currency transactions against one store and reports one combined
 * result. That result is true only when each transaction succeeded.
 */
using System.Collections.Generic;

namespace AlbeTix.Store
{
    public class TransactionVirtualMultiple
    {
        public delegate void ExcecuteDelegate(TransactionVirtualMultiple transaction, bool success);

        private TransactionVirtual[] m_transactions;

        public TransactionVirtualMultiple(IEnumerable<TransactionVirtual> transactions)
        {
            SetTransactions(transactions);
        }

        public TransactionVirtual[] transactions
        {
            get { return m_transactions; }
            set { SetTransactions(value); }
        }

        /// <summary>
        /// The source is enumerated twice, once to count and once to fill, so it must yield the
        /// same items both times.
        /// </summary>
        protected void SetTransactions(IEnumerable<TransactionVirtual> transactions)
        {
            // Count
            int count = 0;
            IEnumerator<TransactionVirtual> enumeraor = transactions.GetEnumerator();
            while (enumeraor.MoveNext())
            {
                count++;
            }

            // Init & Fill
            m_transactions = new TransactionVirtual[count];
            count = 0;
            foreach (var t in transactions)
            {
                m_transactions[count++] = t;
            }
        }

        /// <summary>
        /// Transactions run in order and each keeps its own effect, so a failure later in the list
        /// does not undo earlier purchases. The callback fires when the ended count reaches the
        /// array length. For the synchronous TransactionVirtual that happens during the last
        /// iteration, and an empty array never fires it.
        /// </summary>
        public void Excecute(Store store, ExcecuteDelegate callback)
        {
            bool success = true;
            int ended = 0;
            foreach (var t in m_transactions)
            {
                t.Excecute(store, delegate(TransactionVirtual transaction, bool r)
               {
                   success &= r;
                   ended++;
                   if (ended >= m_transactions.Length)
                   {
                       if (callback != null)
                           callback(this, success);
                   }
               });
            }
        }
    }
}
