/*
 * Passes estate reads and writes straight through to the injected database. Writes log any
 * exception and then rethrow it unchanged to the caller.
 */
using System;
using Domain.Contracts;
using Domain.Entities;
using UnityEngine;

namespace SharedGateways
{
    public class EstatesRepositoryImpl : IEstateRepository
    {
        private readonly IImaginaryDatabase database;
        
        public EstatesRepositoryImpl(IImaginaryDatabase database)
        {
            this.database = database;
        }

        public IObservable<Either<Exception, Estate>> GetEstate(int estateId)
        {
            return database.GetEstate(estateId);
        }

        public IObservable<Either<Exception, Estate[]>> GetEstates(int[] estateIds)
        {
            return database.GetEstates(estateIds);
        }

        public void SetEstate(Estate estate)
        {
            try
            {
                database.InsertOrReplace(estate);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                throw;
            }
        }

        public void SetEstates(Estate[] estates)
        {
            // Estates are written one at a time. The first failure stops the loop, and estates
            // written before it stay in the database.
            foreach (var estate in estates)
            {
                SetEstate(estate);
            }
        }
    }
}
