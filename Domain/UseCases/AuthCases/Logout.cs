/*
 * Signs the user out by storing a NoCredentials failure in place of the credentials and resetting
 * the user's estates to a no-auth state. Execute starts AsyncExecution without awaiting it. A
 * private helper takes one snapshot of the tours for given estates and switches the first one
 * still marked Downloading back to Online, keeping its downloaded byte count.
 */
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Entities;
using System;
using System.Linq;
using UniRx;

namespace Domain.UseCases.AuthCases
{
    public class Logout
    {
        private readonly IHierarchyRepository hierarchy;
        private readonly IToursRepository tourRepo;
        private readonly ICredentialsRepository credentialsRepository;

        public Logout(
            ICredentialsRepository credentialsRepository, 
            IHierarchyRepository
            hierarchy,
            IToursRepository tourRepo)
        {
            this.credentialsRepository = credentialsRepository;
            this.hierarchy = hierarchy;
            this.tourRepo = tourRepo;
        }

        public void Execute()
        {
            AsyncExecution();
        }

        public async UniTask AsyncExecution()
        {
            credentialsRepository.Set(Either<Exception, Credentials>.From(new NoCredentials()));
            
            hierarchy.SetEstatesForUserUnsync(new ObserveUserEstatesProblem.NoAuthData());
        }
        
        private void MakeDownloadingToursOnline(int[] userEstateIds)
        {
            // Null or empty estate lists end here without querying the repository.
            if(userEstateIds == null || userEstateIds.Length == 0) return;
            
            // Take(1) reads a single snapshot; FirstOrDefault yields the default badge when no
            // tour is downloading, and the Where below drops that case.
            tourRepo.GetTours(userEstateIds)
                .Take(1)
                .WhereRight()
                .Select(badges => badges.FirstOrDefault(x => x.PersistenceStatus is TourPersistenceStatus.Downloading))
                .Where(badge => !badge.Equals(default))
                .Subscribe(badge =>
                {
                    tourRepo.SetTour(badge.CopyWithChangedStatus(new TourPersistenceStatus.Online(
                        badge.PersistenceStatus.DownloadedBytes
                    )));
                });
        }
    }
}
