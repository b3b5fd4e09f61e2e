/*
 * Passes credential reads straight to the repository: Observe gives a stream of results, Get the
 * current one, each an Either holding an exception or credentials.
 */
using Domain.Entities;
using System;
using Domain.Contracts;

namespace Domain.UseCases.AuthCases
{
    public class GetCredentials
    {
        private readonly ICredentialsRepository credentialsRepository;

        public GetCredentials(ICredentialsRepository credentialsRepository)
        {
            this.credentialsRepository = credentialsRepository;
        }
        
        public IObservable<Either<Exception, Credentials>> Observe()
        {
            return credentialsRepository.Observe();
        }
        
        public Either<Exception, Credentials> Get()
        {
            return credentialsRepository.Get();
        }
    }
}
