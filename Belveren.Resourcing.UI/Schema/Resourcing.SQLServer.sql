-- The Resourcing database for SQL Server, translated from Resourcing.sql: the database migrator's creation script (see Belveren.Helper.DatabaseMigration.dll.config).
-- Ids are the string form of the objects' identities.

CREATE TABLE authentication (
    id varchar(64) PRIMARY KEY,
    user_name nvarchar(max),
    user_password nvarchar(max)
);

CREATE TABLE capability (
    id varchar(64) PRIMARY KEY,
    skill_id nvarchar(max),
    skill_level_id nvarchar(max)
);

CREATE TABLE project (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max),
    start_time datetime,
    end_time datetime,
    enabled bit
);

CREATE TABLE resource (
    id varchar(64) PRIMARY KEY,
    user_id nvarchar(max),
    bookable bit,
    enabled bit,
    show_welcome_message bit
);

CREATE TABLE resource_assignment (
    id varchar(64) PRIMARY KEY,
    project_id nvarchar(max),
    resource_id nvarchar(max),
    start_time datetime,
    end_time datetime,
    percent_allocated int
);

CREATE TABLE resource_capability (
    id varchar(64) PRIMARY KEY,
    resource_id nvarchar(max),
    capability_id nvarchar(max)
);

CREATE TABLE resource_placeholder (
    id varchar(64) PRIMARY KEY,
    project_id nvarchar(max),
    name nvarchar(max),
    start_time datetime,
    end_time datetime
);

CREATE TABLE security_permission_type (
    id varchar(64) PRIMARY KEY,
    permission_type_name nvarchar(max),
    description nvarchar(max),
    actions nvarchar(max)
);

CREATE TABLE security_user (
    id varchar(64) PRIMARY KEY,
    user_name nvarchar(max),
    first_name nvarchar(max),
    last_name nvarchar(max),
    email nvarchar(max)
);

CREATE TABLE security_user_permission_type (
    id varchar(64) PRIMARY KEY,
    user_id nvarchar(max),
    permission_type_id nvarchar(max)
);

CREATE TABLE skill (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max)
);

CREATE TABLE skill_level (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max)
);

CREATE TABLE system_information (
    id varchar(64) PRIMARY KEY,
    build_number nvarchar(max),
    instance_id nvarchar(max)
);

CREATE TABLE system_preference (
    id varchar(64) PRIMARY KEY,
    preference_name nvarchar(max),
    preference_value nvarchar(max)
);

CREATE TABLE time_off (
    id varchar(64) PRIMARY KEY,
    name nvarchar(max)
);

CREATE TABLE time_off_booking (
    id varchar(64) PRIMARY KEY,
    resource_id nvarchar(max),
    time_off_id nvarchar(max),
    start_time datetime,
    end_time datetime
);

-- The product's row: its id, and the version of the Resourcing assembly that the application checks at start.
INSERT INTO system_information (id, build_number, instance_id)
VALUES ('05ac0424-b1de-42b5-9b72-605e38d55e75', '1.0.9.0', '');
