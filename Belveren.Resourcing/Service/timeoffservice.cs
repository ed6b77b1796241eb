/*
 * Maps TimeOff records to and from their DTOs through TimeOffRepository. It validates before
 * saving and checks CanDelete before removing. These are instance methods, but they keep no state.
 */
using System.Collections;
using Belveren.Platform.Model;
using Belveren.Resourcing.DTO;
using Belveren.Resourcing.Model;
using Belveren.Resourcing.Persistence;
using Belveren.Platform.Util;

namespace Belveren.Resourcing.Service
{
	public class TimeOffService
	{
		public SaveResultDTO SaveTimeOff(TimeOffDTO dto)
		{
			DomainIdentity identity = new DomainIdentity(dto.Id);
			// Any Id that finds no record leads to a fresh TimeOff, so this one call both inserts
			// and updates.
			TimeOff timeOff = TimeOffRepository.FindById(identity);
			if (timeOff == null)
				timeOff = new TimeOff();

			timeOff.Name = dto.Name;

			ValidationResult result = timeOff.Validate();

			// On success the SaveResultDTO is built from the record's Id string; on failure it is
			// built from the validation result.
			if (result.IsValid)
			{
				BaseRepository.Save(timeOff);
				return new SaveResultDTO(timeOff.Identity.ToString());
			}
			return new SaveResultDTO(result);
		}

		public TimeOffDTO GetTimeOffDTO(string id)
		{
			// Returns null, not an empty DTO, when no record has this Id.
			TimeOff timeOff = TimeOffRepository.FindById(id);
			if (timeOff == null)
				return null;
			TimeOffDTO dto = new TimeOffDTO();
			dto.Id = timeOff.Identity.ToString();
			dto.Name = timeOff.Name;

			return dto;
		}

		public TimeOffListDTO[] FindAllTimeOffs()
		{
			ArrayList list = new ArrayList();
			TimeOff[] timeOffs = TimeOffRepository.FindAll();
			foreach (TimeOff timeOff in timeOffs)
			{
				TimeOffListDTO listDTO = new TimeOffListDTO();
				listDTO.Id = timeOff.Identity.ToString();
				listDTO.Name = timeOff.Name;
				list.Add(listDTO);
			}
			return (TimeOffListDTO[])list.ToArray(typeof(TimeOffListDTO));
		}

		public ValidationResult RemoveTimeOff(string id)
		{
			TimeOff timeOff = TimeOffRepository.FindById(id);
			if (timeOff == null)
				return new ValidationResult("Cannot delete. Specified time off does not exist.", ValidationResult.ErrorCode.NotFound);
			ValidationResult result = timeOff.CanDelete();
			if (result.IsValid)
				TimeOffRepository.Delete(timeOff);
			return result;
		}
	}
}
